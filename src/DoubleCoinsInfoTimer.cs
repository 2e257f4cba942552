/*
 * Shows the time left on the double-coins timer as a draining fill and an hours:minutes label,
 * refreshed on every TimeController update. With no timer the widget hides. When the timer is done
 * it destroys the timer, hides itself, recalculates coins per second and offers to continue the x2
 * bonus. Start subscribes and OnDestroy unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleCoinsInfoTimer : MonoBehaviour
{
    [SerializeField]
    private Image fillAmountImage;
    [SerializeField]
    private Text timeText;

    private GameObject myGameObject;

    private void Start()
    {
        myGameObject = gameObject;
        gameObject.SetActive(false);
        TimeController.Instance.OnUpdateEvent += Refresh;
        Refresh();
    }

    private void OnDestroy()
    {
        TimeController.Instance.OnUpdateEvent -= Refresh;
    }

    private void Refresh()
    {
        var timeController = TimeController.Instance;
        var doubleCoinsTimer = timeController.GetTimer(TypeTimer.DoubleCoinsTimer);
        if (doubleCoinsTimer == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (doubleCoinsTimer.IsDone)
        {
            TimeController.Instance.DestroyTimer(doubleCoinsTimer);
            gameObject.SetActive(false);
            GameController.Instance.CalculateCoinsPerSecond();
            DoubleMoneyManager.TryOpenOfferContinueX2Popup();
            return;
        }

        gameObject.SetActive(true);
        // Progress 0.25 gives fill 0.75, so the bar empties as time passes.
        fillAmountImage.fillAmount = 1 - doubleCoinsTimer.GetProgress(timeController.GetCurrentTime());
        TimeSpan timeSpan = timeController.GetTimeLeft(doubleCoinsTimer, timeController.GetCurrentTime());
        // Whole days are not shown: 1 day 2 hours 5 minutes reads 02:05.
        timeText.text = string.Format("{0:00}:{1:00}", timeSpan.Hours, timeSpan.Minutes);
    }
}
