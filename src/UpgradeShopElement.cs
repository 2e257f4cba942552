/*
 * Each row reads the player's data for its improvement and asks ImprovementsDB for the entry one
 * level above it. Refresh uses that entry to show the level and the price, and dims the buy button
 * when the money is short. TryBuy repeats the lookup, then either reports a failure through
 * BuyFailedEvent or pays, raises the level and refreshes the improvement controllers before
 * raising BuySuccessEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One improvement in the upgrade shop: shown once the improvement is accessible, sells its next
/// level at the price ImprovementsDB gives for that level.
/// </summary>
public class UpgradeShopElement : MonoBehaviour
{
    public event Action<UpgradeShopElement> BuyFailedEvent;
    public event Action BuySuccessEvent;

    [SerializeField]
    private TypeImprovement typeImprovement;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private CanvasGroup buyCanvasGroup;

    private bool isBought;

    public GameObject GetButtonGameObject
    {
        get { return buyButton; }
    }

    public TypeImprovement GetTypeImprovement
    {
        get { return typeImprovement; }
    }

    /// <summary>
    /// True once a level was bought in this row since the shop opened.
    /// </summary>
    public bool IsBought
    {
        get { return isBought; }
    }

    /// <summary>
    /// The money the next level costs.
    /// </summary>
    public TypeMoney TypeMoney { get; private set; }

    public void Refresh()
    {
        var data = PlayerData.PlayerProgressData.GetImprovementData(typeImprovement);
        // A row that is not yet accessible is hidden, but its texts are still filled in below.
        gameObject.SetActive(data.IsAccessible);
        levelText.text = data.Level.ToString();

        var nextLevel = ImprovementsDB.GetImprovementLevelInfo(typeImprovement, data.Level + 1);
        // Past the last level there is no entry, so the button hides and the price text and
        // TypeMoney keep their earlier values.
        buyButton.SetActive(nextLevel != null);
        if (nextLevel == null)
        {
            return;
        }

        TypeMoney = nextLevel.TypeMoney;
        priceText.text = GameHelper.FormatPrice(nextLevel.Price);
        // Only the alpha changes here, so TryBuy makes its own money check.
        buyCanvasGroup.alpha = PlayerData.PlayerResourcesData.IsEnoughtMoneyForRemove(nextLevel.Price, nextLevel.TypeMoney) ? 1f : 0.5f;
    }

    public void TryBuy()
    {
        var data = PlayerData.PlayerProgressData.GetImprovementData(typeImprovement);
        var nextLevel = ImprovementsDB.GetImprovementLevelInfo(typeImprovement, data.Level + 1);
        if (nextLevel == null)
        {
            return;
        }

        // Set before the check, so a BuyFailedEvent handler sees the currency that fell short.
        TypeMoney = nextLevel.TypeMoney;
        if (!PlayerData.PlayerResourcesData.IsEnoughtMoneyForRemove(nextLevel.Price, nextLevel.TypeMoney))
        {
            Analitics.TryBuyImprovement(typeImprovement.ToString(), data.Level + 1, false);
            BuyFailedEvent?.Invoke(this);
            return;
        }

        PlayerData.PlayerResourcesData.RemoveMoney(nextLevel.Price, nextLevel.TypeMoney);
        data.AddLevel();
        data.IsBoughtForUsing = true;
        data.WasTheFirstPurchase = true;
        isBought = true;
        // Read after AddLevel, so this logs the level as it stands after the purchase.
        Analitics.TryBuyImprovement(typeImprovement.ToString(), data.Level, true);

        RefreshControllers();
        BuySuccessEvent?.Invoke();
    }

    private void RefreshControllers()
    {
        // Magnet, AutoBurstBubble and MergeScale have controllers of their own to refresh;
        // ImprovementsController is refreshed for every type.
        switch (typeImprovement)
        {
            case TypeImprovement.Magnet:
                MagnetController.Refresh();
                break;
            case TypeImprovement.AutoBurstBubble:
                AutoBurstBubbleController.Refresh();
                break;
            case TypeImprovement.MergeScale:
                MergeScaleController.Refresh();
                break;
        }

        ImprovementsController.Refresh();
    }
}
