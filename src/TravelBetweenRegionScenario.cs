/*
 * Runs the region-travel tutorial step. It waits until at least 7 cats are open and no popup is
 * showing, then raises its started event and at once finishes, which raises the finished event and
 * unblocks both canvases. The region handlers form a chain through
 * gameController.ChangeRegionFinishedEvent. Each one unsubscribes itself, points the tutorial hand
 * at a region button and marks that button with an ImportantUiElement. A click on the marker
 * subscribes the next handler.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TravelBetweenRegionScenario : MonoBehaviour, ITutorialScenario
{
	public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;

	public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

	[SerializeField] private GameController gameController;
	[SerializeField] private GuiController guiController;
	[SerializeField] private TutorialHand tutorialHand;
	[SerializeField] private MainGameWindow mainGameWindow;

	/// <summary>
	/// Only one marker exists at a time: each click handler destroys it and clears this field
	/// before the next step adds a new one.
	/// </summary>
	private ImportantUiElement importantButton;

	public TypeTutorialScenario GetTypeTutorialScenario
	{
		get { return TypeTutorialScenario.TravelBetweenRegion; }
	}

	/// <summary>
	/// Returns true only when the scenario started in this call. Otherwise it stays subscribed to
	/// popup count changes and may start later without the caller being told through the return
	/// value.
	/// </summary>
	public bool TryToActivateTutorialScenario()
	{
		if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 7)
		{
			StartScenario();
			return true;
		}

		BasePopup.CountPopupsChangedEvent += CheckConditionsForStart;
		return false;
	}

	/// <summary>
	/// Lets the parameterless check hook onto the int-typed popup event; the passed count is
	/// ignored and BasePopup.GetCountPopups is read again.
	/// </summary>
	private void CheckConditionsForStart(int value)
	{
		CheckConditionsForStart();
	}

	private void CheckConditionsForStart()
	{
		if (BasePopup.GetCountPopups > 0 || PlayerData.PlayerProgressData.GetCountOpenedCats() < 7)
			return;

		// Unsubscribing before starting keeps later popup changes from starting the scenario a
		// second time.
		BasePopup.CountPopupsChangedEvent -= CheckConditionsForStart;
		StartScenario();
	}

	private void StartScenario()
	{
		if (TutorialScenarioStartedEvent != null)
			TutorialScenarioStartedEvent(GetTypeTutorialScenario);

		FinishTutorial();
	}

	private void AutoTraveledToTheSecondRegion()
	{
		gameController.ChangeRegionFinishedEvent -= AutoTraveledToTheSecondRegion;
		guiController.SetBlockOfMainCanvas(true, false);

		var firstRegionButton = mainGameWindow.GetTheFirstRegionButton();

		tutorialHand.gameObject.SetActive(true);

		tutorialHand.transform.position = tutorialHand.GetFarPosition();
		// Turns the hand 180 degrees about Z for this step; TraveledToSecondRegion sets the angles
		// back to zero.
		tutorialHand.transform.localEulerAngles = Vector3.zero.SetZ(180);
		tutorialHand.Move(firstRegionButton.transform.position, 1, true, () =>
		{
			tutorialHand.Clicking(-1);
		});

		importantButton = firstRegionButton.AddComponent<ImportantUiElement>();
		importantButton.Init();
		importantButton.ClickEvent += () =>
		{
			Destroy(importantButton);
			importantButton = null;

			tutorialHand.StopClicking();
			tutorialHand.StopMove();
			tutorialHand.gameObject.SetActive(false);

			gameController.ChangeRegionFinishedEvent += TraveledToTheFirstRegion;
		};
	}

	private void TraveledToTheFirstRegion()
	{
		gameController.ChangeRegionFinishedEvent -= TraveledToTheFirstRegion;

		guiController.SetBlockOfMainCanvas(true, false);
		var secondRegionButton = mainGameWindow.GetTheSecondRegionButton();

		tutorialHand.gameObject.SetActive(true);

		tutorialHand.Move(secondRegionButton.transform.position, 1, true, () =>
		{
			tutorialHand.Clicking(-1);
		});

		importantButton = secondRegionButton.AddComponent<ImportantUiElement>();
		importantButton.Init();
		importantButton.ClickEvent += () =>
		{
			Destroy(importantButton);
			importantButton = null;

			tutorialHand.StopClicking();
			tutorialHand.StopMove();
			tutorialHand.gameObject.SetActive(false);

			gameController.ChangeRegionFinishedEvent += TraveledToSecondRegion;
		};
	}

	private void TraveledToSecondRegion()
	{
		gameController.ChangeRegionFinishedEvent -= TraveledToSecondRegion;

		tutorialHand.transform.localEulerAngles = Vector3.zero;
		guiController.SetBlockOfPopupCanvas(false);
		guiController.SetBlockOfMainCanvas(false, true);

		FinishTutorial();
	}

	private void FinishTutorial()
	{
		if (TutorialScenarioFinishedEvent != null)
			TutorialScenarioFinishedEvent(GetTypeTutorialScenario);

		// Clearing the subscribers means any later call raises nothing, so the controller records
		// this scenario as passed only once.
		TutorialScenarioFinishedEvent = null;

		guiController.SetBlockOfPopupCanvas(false);
		guiController.SetBlockOfMainCanvas(false, true);
	}
}
