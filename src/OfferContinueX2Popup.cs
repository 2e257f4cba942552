using Dordevel;

/// <summary>
/// Offered when the double coins run out: Yes watches a rewarded ad for another double-coins
/// period.
/// </summary>
public class OfferContinueX2Popup : FallAnimationPopup
{
    protected override void OnPressYes()
    {
        base.OnPressYes();
        DordevelLocator.getPlugin().ShowRewardedVideoAd(AdRewardShowedHandler);
    }

    private void AdRewardShowedHandler()
    {
        Analitics.AdsShowDoubleCoins(1);
        TimeController.Instance.CreateTimer<TimerObject>(TypeTimer.DoubleCoinsTimer, Constants.DoubleCoinsTime);
        GuiController.Instance.OpenDoubleCoinsPopup();
        PlayerData.Save();
    }
}
