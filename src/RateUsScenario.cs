/*
 * Opens the rate-us popup once at least eight cats are opened and no popup is showing, using the
 * same immediate-or-deferred start as the other scenarios. While the popup is up the main canvas
 * is blocked. When it closes, both canvases are unblocked and the finished event is raised. The
 * immediate path returns true while the popup is still pending.
 */
using System;
using UnityEngine;

public class RateUsScenario : MonoBehaviour, ITutorialScenario
{
	public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
	public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

	[SerializeField] private GuiController guiController;

	public TypeTutorialScenario GetTypeTutorialScenario => TypeTutorialScenario.RateUs;

	public bool TryToActivateTutorialScenario()
	{
		if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 8)
		{
			StartScenario();
			return true;
		}

		BasePopup.CountPopupsChangedEvent += CheckConditionsForStart;
		return false;
	}

	private void CheckConditionsForStart(int value)
	{
		CheckConditionsForStart();
	}

	private void CheckConditionsForStart()
	{
		// Eight opened cats and zero open popups are both required; the int event argument is
		// ignored in favour of the static count.
		if (BasePopup.GetCountPopups > 0 || PlayerData.PlayerProgressData.GetCountOpenedCats() < 8)
		{
			return;
		}

		BasePopup.CountPopupsChangedEvent -= CheckConditionsForStart;
		TutorialScenarioStartedEvent?.Invoke(GetTypeTutorialScenario);
		StartScenario();
	}

	private void StartScenario()
	{
		guiController.SetBlockOfMainCanvas(true, false);
		guiController.OpenRateUsPopup();
		// Takes whatever popup is active right after OpenRateUsPopup as the rate-us popup, typed
		// only as BasePopup.
		BasePopup rateUsPopup = guiController.GetActivePopup<BasePopup>();
		rateUsPopup.OpenedEvent += RateUsOpened;
	}

	private void RateUsOpened()
	{
		// Fetched again because OpenedEvent carries no popup argument.
		BasePopup rateUsPopup = guiController.GetActivePopup<BasePopup>();
		rateUsPopup.OpenedEvent -= RateUsOpened;

		// The close listener is attached only after the popup has finished opening.
		rateUsPopup.ClosedEvent += RateUsClosed;
	}

	private void RateUsClosed(BasePopup popup)
	{
		Debug.Log("RateUsClosed");
		// The popup passed by ClosedEvent is used to unsubscribe, so no further lookup is needed.
		popup.ClosedEvent -= RateUsClosed;
		guiController.SetBlockOfPopupCanvas(false);
		guiController.SetBlockOfMainCanvas(false, true);

		TutorialScenarioFinishedEvent?.Invoke(GetTypeTutorialScenario);
		TutorialScenarioFinishedEvent = null;
	}
}
