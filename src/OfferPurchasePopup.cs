using UnityEngine;

/// <summary>
/// The 24 h offer: its store rows sell the offer, and closing it starts the offer's countdown,
/// which the offer tab then shows.
/// </summary>
public class OfferPurchasePopup : FallAnimationPopup
{
    protected override void Init()
    {
        base.Init();
        Analitics.OfferPurchasePopupOpened();

        foreach (StoreElem elem in GetComponentsInChildren<StoreElem>())
        {
            elem.Init();
        }

        StoreController.Instance.BuyCompliteEvent += BuyComplite;
    }

    private void BuyComplite(int count, TypeMoney typeMoney, string id)
    {
        Close();
    }

    private void OnDestroy()
    {
        StoreController.Instance.BuyCompliteEvent -= BuyComplite;
    }

    protected override void OnCloseWindowComplete()
    {
        base.OnCloseWindowComplete();

        // The offer timer is made paused when the offer first opens; its countdown starts here.
        TimerObject timer = TimeController.Instance.GetTimer(TypeTimer.OfferPurchaseNoAdsAnd60Diamonds);
        if (timer != null && timer.IsPause && !PlayerData.PlayerResourcesData.NoAds)
        {
            timer.SetPause(false, TimeController.Instance.GetCurrentTime());
            GuiController.Instance.MainGameWindow.SetActiveOfferPurchaseButton(true);
        }
    }
}
