/*
 * Lists the upgrade elements found among the children and keeps them refreshed. A failed purchase
 * is routed to a no-coins or no-diamonds popup, and a double-coins timer is sold for a rewarded
 * video. The side popups opened here reopen the upgrade shop when answered.
 */
using System;
using UnityEngine;
using Dordevel;

public class UpgradeShopPopup : FallAnimationPopup
{
    public static readonly DateTime BaseDateTime = new DateTime(2000, 1, 1);

    #region Public

    [Header("Settings of popup window")]
    [SerializeField]
    private GameObject doubleCoinsBuyButton;

    #endregion

    public GameObject GetBuyForCoinsButtonInTheFirstElement()
    {
        // Requires Init to have run and at least one element to exist.
        return improvements[0].GetButtonGameObject;
    }


    protected override void Init()
    {
        improvements = GetComponentsInChildren<UpgradeShopElement>();

        for (int i = 0; i < improvements.Length; i++)
        {
            // Failures are routed by currency: diamonds open the no-diamonds popup, and every
            // other currency opens the no-coins one.
            improvements[i].BuyFailedEvent += value =>
            {
                if (value.TypeMoney == TypeMoney.Diamond)
                {
                    OpenNoDiamondsPopup();
                }
                else
                {
                    OpenNoCoinsPopup();
                }
            };
            // A purchase can change what the other elements can afford, so all of them are
            // refreshed.
            improvements[i].BuySuccessEvent += RefreshAllElements;

            improvements[i].Refresh();
        }

        // Offered only when no double-coins timer exists and an ad is ready.
        doubleCoinsBuyButton.SetActive(TimeController.Instance.GetTimer(TypeTimer.DoubleCoinsTimer) == null && DordevelLocator.getPlugin().IsRewardedVideoLoaded);
    }

    public void BuyDoubleCoins()
    {
        DordevelLocator.getPlugin().ShowRewardedVideoAd(AdRewardShowedHandler);
    }

    private void AdRewardShowedHandler()
    {
        Analitics.AdsShowDoubleCoins(0);
        // While this timer exists, the check in Init keeps the offer hidden on later openings.
        TimeController.Instance.CreateTimer<TimerObject>(TypeTimer.DoubleCoinsTimer, Constants.DoubleCoinsTime);

        BasePopup popup = GuiController.Instance.OpenDoubleCoinsPopup();
        Action action = () => GuiController.Instance.OpenUpgradePopup();
        // Either answer on the confirmation reopens the upgrade shop.
        popup.NoEvent += action;
        popup.YesEvent += action;
        PlayerData.Save();
        doubleCoinsBuyButton.SetActive(false);
        Close();
    }

    #region Private

    private void RefreshAllElements()
    {
        for (int i = 0; i < improvements.Length; i++)
        {
            improvements[i].Refresh();
        }
    }
    private void OpenNoCoinsPopup()
    {
        Close();
        BasePopup popup = GuiController.Instance.OpenNoCoinsPopup();
        Action action = () => GuiController.Instance.OpenUpgradePopup();
        popup.NoEvent += action;
        popup.YesEvent += action;
    }

	private void OpenNoDiamondsPopup()
	{
		Close();
		BasePopup popup = GuiController.Instance.OpenNoDiamondsPopup();
		Action action = () => GuiController.Instance.OpenUpgradePopup();
		// Here only the No answer reopens the shop.
		popup.NoEvent += action;
	}


    protected override void OnCloseWindowComplete()
    {
        base.OnCloseWindowComplete();
        for (int i = 0; i < improvements.Length; i++)
        {
            // The capsule animation plays once for each bought coin improvement.
            if (improvements[i].GetTypeImprovement == TypeImprovement.ImprovementOfCoins &&
                improvements[i].IsBought)
            {
                GuiController.Instance.MainGameWindow.GetCapsuleProgress.ShowAnimation();
            }
        }
    }

    private void FixedUpdate()
    {
        // Refreshes every element on each physics step, so states follow balance changes while the
        // popup is open.
        RefreshAllElements();
    }

    private UpgradeShopElement[] improvements;

    #endregion
}
