/*
 * Counts merges toward a prize on the merge scale. Each AddMerge raises MergeCount; once it
 * reaches the MergeScale level's Value, the count resets to 0, the prize animation and sound play,
 * and the bar is updated.
 */
using UnityEngine;

public class MergeScaleController : MonoBehaviour
{
    private static MergeScaleController instance;

    [SerializeField]
    private MergeProgressBar mergeProgress;

    [SerializeField]
    private SoundName ScaleIsFullSound;


    ImprovementLevelInfo improvementLevelInfo;
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        Refresh();
    }
    public static void AddMerge()
    {
        PlayerData.PlayerProgressData.MergeCount += 1;
        CheckConditionForGivePrize();
    }

    private static void CheckConditionForGivePrize()
    {
        // improvementLevelInfo is only loaded in Refresh, so this check needs Refresh to have run
        // first.
        if (PlayerData.PlayerProgressData.MergeCount >= instance.improvementLevelInfo.Value)
        {
            PlayerData.PlayerProgressData.MergeCount = 0;
            instance.mergeProgress.StartAnimationOfGivingPrize();
            SoundController.Play2D(instance.ScaleIsFullSound);
        }
        // Set after any reset, so the bar shows the count from 0 right after a prize.
        instance.mergeProgress.SetNewAmmount(PlayerData.PlayerProgressData.MergeCount / instance.improvementLevelInfo.Value);
    }

    public static void Refresh()
    {
        instance.mergeProgress.gameObject.SetActive(PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.MergeScale).IsBoughtForUsing);
        instance.mergeProgress.CheckBackGround(instance.mergeProgress.gameObject.activeInHierarchy);
        Canvas.ForceUpdateCanvases();
        // refresh value
        instance.improvementLevelInfo = ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.MergeScale, PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.MergeScale).Level);
        // Checks again right after loading the level, so a lower threshold from a new level can
        // give out the prize at once.
        CheckConditionForGivePrize();
    }
}
