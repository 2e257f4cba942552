/*
 * Unlocks the cat shop button once the player has opened at least four cats. If that count is
 * already reached at activation, it shows the button, raises the finished event and returns true.
 * Otherwise it returns false and rechecks on every popup-count change. It starts only when no
 * popup is open and the count is at least four. On that deferred path it raises the started event
 * before showing the button and finishing.
 */
using System;
using UnityEngine;

public class BuyCatScenario : MonoBehaviour, ITutorialScenario
{
	public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
	public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

	[SerializeField] private GameController gameController;
	[SerializeField] private GuiController guiController;
	[SerializeField] private TutorialHand tutorialHand;

	[SerializeField] private TabButtonSpript labButton;
	[SerializeField] private TabButtonSpript labPanel;
	[SerializeField] private ButtonInLaboratory catShopButton;
	[SerializeField] private ButtonInLaboratory wikiButton;

	private ImportantUiElement importantButton;

	public TypeTutorialScenario GetTypeTutorialScenario => TypeTutorialScenario.BuyCat;

	public bool TryToActivateTutorialScenario()
	{
		// Threshold of four opened cats: with 3 opened this branch is skipped, the popup listener
		// is attached and the method returns false.
		if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 4)
		{
			StartScenario();
			return true;
		}

		// The subscription stays in place until CheckConditionsForStart passes; returning false
		// tells the caller the scenario is still pending.
		BasePopup.CountPopupsChangedEvent += CheckConditionsForStart;
		return false;
	}

	/// <summary>
	/// Adapter matching the int signature of CountPopupsChangedEvent; the passed count is ignored
	/// and the static GetCountPopups is read instead.
	/// </summary>
	private void CheckConditionsForStart(int value)
	{
		CheckConditionsForStart();
	}

	private void CheckConditionsForStart()
	{
		// Both conditions must hold: with 4 cats but one popup still open it waits, and passes on
		// the next change that leaves 0 popups.
		if (BasePopup.GetCountPopups > 0 || PlayerData.PlayerProgressData.GetCountOpenedCats() < 4)
		{
			return;
		}

		// Unsubscribe before starting, so a later popup change cannot start the scenario a second
		// time.
		BasePopup.CountPopupsChangedEvent -= CheckConditionsForStart;
		// The started event is raised only on this deferred path; the immediate path in
		// TryToActivateTutorialScenario raises only the finished event.
		TutorialScenarioStartedEvent?.Invoke(GetTypeTutorialScenario);
		StartScenario();
	}

	private void StartScenario()
	{
		// Reached through the GuiController singleton rather than the serialized guiController
		// field.
		GuiController.Instance.MainGameWindow.GetShopsButtons.ShowCatsShopButton();
		FinishTutorial();
	}

	private void OpenedLabPanel()
	{
		Destroy(importantButton);
		importantButton = null;
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		tutorialHand.gameObject.SetActive(false);

		labPanel.TabOpenedEvent += () =>
		{
			tutorialHand.gameObject.SetActive(true);
			tutorialHand.Move(catShopButton.transform.position, 0.5f, true, () => { tutorialHand.Clicking(); });
			importantButton = catShopButton.gameObject.AddComponent<ImportantUiElement>();
			importantButton.Init();
			GuiController.ChangedCountOfActivePopupEvent += ClickedOnOpenCatShopPopup;
		};

		labPanel.ShowButton();
	}

	private void ClickedOnOpenCatShopPopup()
	{
		GuiController.ChangedCountOfActivePopupEvent -= ClickedOnOpenCatShopPopup;

		Destroy(importantButton);
		importantButton = null;
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		tutorialHand.gameObject.SetActive(false);
		guiController.SetBlockOfPopupCanvas(true);

		CatShopPopup catShopPopup = guiController.GetActivePopup<CatShopPopup>();
		catShopPopup.OpenedEvent += CatShopPopupOpened;
	}

	private void CatShopPopupOpened()
	{
		CatShopPopup catShopPopup = guiController.GetActivePopup<CatShopPopup>();
		catShopPopup.OpenedEvent -= CatShopPopupOpened;

		GameObject firstButton = catShopPopup.GetBuyForCoinsButtonInTheFirstElement();

		tutorialHand.gameObject.SetActive(true);
		tutorialHand.Move(firstButton.transform.position, 0.5f, false, () => { tutorialHand.Clicking(); });
		importantButton = firstButton.AddComponent<ImportantUiElement>();
		importantButton.Init();
		importantButton.ClickEvent += CatBought;

		PlayerData.PlayerResourcesData.AddMoney(600d, TypeMoney.Coin, false);
	}

	private void CatBought()
	{
		Destroy(importantButton);
		importantButton = null;
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		tutorialHand.gameObject.SetActive(false);
		CatShopPopup catShopPopup = guiController.GetActivePopup<CatShopPopup>();
		catShopPopup.Close();

		BasePopup.CountPopupsChangedEvent += CatShopPopupClosed;
	}

	private void CatShopPopupClosed(int countPopups)
	{
		BasePopup.CountPopupsChangedEvent -= CatShopPopupClosed;
		gameController.StartShowLightings();
		guiController.SetBlockOfPopupCanvas(false);
		guiController.SetBlockOfMainCanvas(false, true);

		FinishTutorial();
	}

	private void FinishTutorial()
	{
		TutorialScenarioFinishedEvent?.Invoke(GetTypeTutorialScenario);
		// Clearing the event after invoking drops all subscribers, so any further call raises
		// nothing.
		TutorialScenarioFinishedEvent = null;
	}
}
