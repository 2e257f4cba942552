/*
 * Animates an offer tab's chest and timer when the tab opens and shows the offer's countdown while
 * it stays open. The open handler subscribes to TimeController updates and fetches the offer
 * timer; each update refreshes the text and ends the offer when it runs out or ads are already
 * removed. Closing unsubscribes and zeroes the scales again.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class OfferPurchaseTab : MonoBehaviour
{
	[SerializeField]
	private Transform ches;
	[SerializeField]
	private Transform timer;

	[SerializeField]
	private Text timerText;

	private TabButtonSpript tabButtonScript;
	private TimerObject timerOffer;

	void Awake()
	{
		tabButtonScript = GetComponent<TabButtonSpript>();
		tabButtonScript.TabOpenedEvent += OnTabButtonShowedHandler;
		tabButtonScript.TabHiddenEvent += OnTabButtonHiddenHandler;
		ResetSizeElements();
	}

    private void OnUpdateTimeControllerHandler()
    {
        // With ads already removed the offer has nothing to sell, so it stops before the countdown
        // text is shown.
        if(PlayerData.PlayerResourcesData.NoAds == true)
        {
            StopOffer();
            return;
        }
        var timeInfo = TimeController.Instance.GetTimeLeft(timerOffer, TimeController.Instance.GetCurrentTime());
        // Total hours are used, so a countdown above a day reads e.g. 30 hours rather than
        // wrapping to 6.
        timerText.text = GameHelper.GetTimeStringLikeTimer((int)timeInfo.TotalHours, timeInfo.Minutes, timeInfo.Seconds);
        if (timerOffer.IsDone == false)
            return;

        StopOffer();
    }

    private void StopOffer()
    {
        // Unsubscribing first stops further updates from calling StopOfferPurchase again.
        TimeController.Instance.OnUpdateEvent -= OnUpdateTimeControllerHandler;
        OfferPurchasesController.StopOfferPurchase();
    }

	private void OnTabButtonShowedHandler()
	{
        TimeController.Instance.OnUpdateEvent += OnUpdateTimeControllerHandler;
        timerOffer = TimeController.Instance.GetTimer(TypeTimer.OfferPurchaseNoAdsAnd60Diamonds);
        ches.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
		// The chest pops in over 0.25 s, then the timer pops to 0.8 after a 0.3 s delay.
		timer.DOScale(0.8f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.3f);
	}

	private void OnTabButtonHiddenHandler()
	{
        TimeController.Instance.OnUpdateEvent -= OnUpdateTimeControllerHandler;
        ResetSizeElements();
    }

	private void ResetSizeElements()
	{
		// Zero scale lets the next open grow both elements from nothing.
		timer.localScale = ches.localScale = Vector3.zero;
	}
}
