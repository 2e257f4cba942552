/*
 * Unlocks upgrades once enough cats are opened and shows an attention marker on the laboratory
 * upgrade button while any unlocked upgrade has not had its first purchase. Awake stores the
 * single instance, caches the upgrade types, subscribes the check to the new-cat event and runs it
 * once. Refresh lets other code rerun the same check through that stored instance. Unlocking
 * writes IsAccessible into the player's improvement data, and nothing here sets it back to false.
 */
using System;
using System.Linq;
using UnityEngine;

public class ImprovementsController : MonoBehaviour
{
    private static ImprovementsController instance;

    [SerializeField] private ButtonInLaboratory upgradeButton;
    
    /// <summary>
    /// Holds every TypeImprovement value, filled once in Awake so each check walks all of them.
    /// </summary>
    private TypeImprovement[] improvements;

    public void Awake()
    {
        instance = this;
        improvements = Enum.GetValues(typeof(TypeImprovement)).Cast<TypeImprovement>().ToArray();
        PlayerData.PlayerProgressData.OpenedNewCatEvent += CheckUpgrades;
        CheckUpgrades();
    }

    public static void Refresh()
    {
        // Needs Awake to have run first, since the static instance is only set there.
        instance.CheckUpgrades();
    }

    public void CheckUpgrades()
    {
        bool attention = false;
        for (var i = 0; i < improvements.Length; i++)
        {
            var data = PlayerData.PlayerProgressData.GetImprovementData(improvements[i]);
            // Only locked upgrades are tested against the cat thresholds; already unlocked ones
            // skip straight to the attention check.
            if (!data.IsAccessible)
            {
                switch (improvements[i])
                {
                    // Thresholds rise by one opened cat per upgrade, from 5 to 9; with 7 opened
                    // cats, CreatingCapsuleTime, AutoCollectCoins and Magnet unlock while
                    // MergeScale and StartCatLevel stay locked.
                    case TypeImprovement.CreatingCapsuleTime:
                        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 5)
                        {
                            data.IsAccessible = true;
                        }
                        break;
                    case TypeImprovement.AutoCollectCoins:
                        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 6)
                        {
                            data.IsAccessible = true;
                        }
                        break;
                    case TypeImprovement.Magnet:
                        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 7)
                        {
                            data.IsAccessible = true;
                        }
                        break;
                    case TypeImprovement.MergeScale:
                        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 8)
                        {
                            data.IsAccessible = true;
                        }
                        break;
                    case TypeImprovement.StartCatLevel:
                        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 9)
                        {
                            data.IsAccessible = true;
                        }
                        break;
                    // No condition is tested for AutoBurstBubble, so its accessibility comes only
                    // from its stored data.
                    case TypeImprovement.AutoBurstBubble:
                        break;
                }
            }

            if (data.IsAccessible)
            {
                // One unlocked upgrade without a first purchase is enough, and the OR keeps the
                // flag on for the rest of the loop.
                attention |= !data.WasTheFirstPurchase;
            }
        }
        
        // With nothing unlocked, or every unlocked upgrade bought at least once, the marker is
        // turned off.
        upgradeButton.SetAttention(attention);
    }
}
