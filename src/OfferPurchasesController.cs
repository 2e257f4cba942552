/*
 * Decides when to show a one-time no-ads offer. After the tutorial it waits for a new cat, a
 * finished magnet use or a cat merge, then waits until no popup is open before opening the offer
 * and starting a 24-hour timer. If that timer already exists, Init only shows the offer button
 * until the timer is done. Handlers remove themselves once they fire, so each trigger path runs
 * once.
 */
using UnityEngine;
using DG.Tweening;

public class OfferPurchasesController : MonoBehaviour
{
    [SerializeField]
    private SoundName firstOpenOfferPurchaseSound;

    public void Init()
    {
        if (PlayerData.Root)
        {
            GuiController.Instance.MainGameWindow.SetActiveOfferPurchaseButton(false); // off button if exist
            return;
        }
        // Removed first, so Init can be called again through TutorialFinishedEvent without leaving
        // extra subscriptions.
        TutorialController.TutorialFinishedEvent -= Init;
        PlayerData.PlayerResourcesData.RemoveMoneyEvent -= CheckSpendDiamond;

        //check if timer done or pause == false that means start timer was started but exit than game closed
        TimerObject timer = TimeController.Instance.GetTimer(TypeTimer.OfferPurchaseNoAdsAnd60Diamonds);
        // An existing timer means the offer was already shown. The button stays visible only while
        // the timer is not done.
        if (timer != null)
        {
            GuiController.Instance.MainGameWindow.SetActiveOfferPurchaseButton(!timer.IsDone);
        }
        else
        {
            if (TutorialController.Instance.IsTutorialPass())
            {
                StartTrackingExtraConditions();
            }
            else
            {
                TutorialController.TutorialFinishedEvent += Init;
            }
        }
    }

    private void CheckSpendDiamond(double money, TypeMoney typeMoney)
    {
        PlayerData.PlayerResourcesData.RemoveMoneyEvent -= CheckSpendDiamond;
        StartTrackingExtraConditions();
    }

    private void StartTrackingExtraConditions()
    {
        PlayerData.PlayerProgressData.OpenedNewCatEvent += CheckOpenedPopups;
        GameController.Instance.MagnetUsageFinishedEvent += CheckOpenedPopups;
        CatController.CatsMergedEvent += ChangedCountMergedCats;
    }

    /// <summary>
    /// Only a count of 1 or more counts as a trigger.
    /// </summary>
    private void ChangedCountMergedCats(int count)
    {
        if(count >= 1)
        {
            CheckOpenedPopups();
        }
    }

    /// <summary>
    /// One-shot: it unsubscribes itself, then checks again.
    /// </summary>
    private void ChangedCountPopupsHandler(int count)
    {
        BasePopup.CountPopupsChangedEvent -= ChangedCountPopupsHandler;
        CheckOpenedPopups();
    }

    private void CheckOpenedPopups()
    {
        if (BasePopup.GetCountPopups == 0)
        {
            // All three triggers are unsubscribed here, so the offer starts once.
            PlayerData.PlayerProgressData.OpenedNewCatEvent -= CheckOpenedPopups;
            GameController.Instance.MagnetUsageFinishedEvent -= CheckOpenedPopups;
            CatController.CatsMergedEvent -= ChangedCountMergedCats;
            StartOfferPurchase();
        }
        else
        {
            // Removed first, so several triggers while popups are open leave one handler.
            BasePopup.CountPopupsChangedEvent -= ChangedCountPopupsHandler;
            BasePopup.CountPopupsChangedEvent += ChangedCountPopupsHandler;
        }
    }

    private void StartOfferPurchase()
    {
        // Players with NoAds never get the offer.
        if(PlayerData.PlayerResourcesData.NoAds)
        {
            return;
        }
       // make sure it is last window
        DOVirtual.DelayedCall(1f, () =>
        {
            // Checked again after the 1 second delay. A popup opened in between defers the offer
            // until the next popup count change.
            if (BasePopup.GetCountPopups == 0)
            {

                //make timer
                TimerObject timer = TimeController.Instance.CreateTimer<TimerObject>(TypeTimer.OfferPurchaseNoAdsAnd60Diamonds, 24 * 3600);
                timer.SetPause(true, TimeController.Instance.GetCurrentTime());
                GuiController.Instance.OpenOfferPurchase();
                SoundController.Play2D(firstOpenOfferPurchaseSound);
            }
            else
            {
                BasePopup.CountPopupsChangedEvent += ChangedCountPopupsHandler;
            }
        });
    }

    /// <summary>
    /// Hides the button, stops the offer timer at the current time, and saves player data.
    /// </summary>
    public static void StopOfferPurchase()
    {
        GuiController.Instance.MainGameWindow.SetActiveOfferPurchaseButton(false);
        TimeController.Instance.GetTimer(TypeTimer.OfferPurchaseNoAdsAnd60Diamonds).Stop(TimeController.Instance.GetCurrentTime());
        PlayerData.Save();
    }
}
