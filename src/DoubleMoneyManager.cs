using DG.Tweening;
using UnityEngine;

/// <summary>
/// After popups close, offers to double a coin reward through a rewarded ad.
/// </summary>
public class DoubleMoneyManager : MonoBehaviour
{
    private static DoubleMoneyManager instance;

    private void Awake()
    {
        instance = this;
    }

    // Если предыдущее окно закрылось и сейчас можно предложить две монеты, то открывается окно.
    public static void TryOpenOfferContinueX2Popup()
    {
        instance.OfferContinueOfDouble();
    }
    // Функция предлагает удвоить награду с рекламы
    public void OfferContinueOfDouble()
    {
        // The 2-second delay ignores timeScale, so it still fires while the game is paused.
        DOVirtual.DelayedCall(2f, () => 
        {
            if (BasePopup.GetCountPopups == 0)
            {
                ITimeController timeController = TimeController.Instance;
                TimerObject doubleCoinsTimer = timeController.GetTimer(TypeTimer.DoubleCoinsTimer);
                // Offered only when no double-coins timer is running and a rewarded video is
                // ready.
                if (doubleCoinsTimer == null && Dordevel.DordevelLocator.getPlugin().IsRewardedVideoLoaded)
                    GuiController.Instance.OpenOfferContinueX2Popup();
            }
            else
            {
                // Waits for the popup count to change, then retries the whole delayed check.
                BasePopup.CountPopupsChangedEvent += ChangedCountPopupsHandler;
            }
        }, true);
    }
    // Функция вызывается, когда закрылся любой попап. После чего нужно проверить выполнены ли условия открытия окна.
    private void ChangedCountPopupsHandler(int count)
    {
        // Unsubscribes first so one change triggers one check and handlers do not pile up.
        BasePopup.CountPopupsChangedEvent -= ChangedCountPopupsHandler;
        CheckOpenedPopups();
    }
    // Функция проверяет можно ли сейчас предлагать удвоение награды с рекламы.
    // Иначе ставит подписку.
    private void CheckOpenedPopups()
    {
        if (BasePopup.GetCountPopups == 0)
        {
            OfferContinueOfDouble();
        }
        else
        {
            BasePopup.CountPopupsChangedEvent += ChangedCountPopupsHandler;
        }
    }
}
