/*
 * Unlocks the upgrade shop button once the player has opened at least five cats. The start logic
 * matches the cat-shop scenario, one cat higher. If the count is already met at activation, it
 * shows the button, reports finished at once and returns true. Otherwise it listens to popup-count
 * changes and starts only when no popup is open and at least five cats are opened. The started
 * event is raised only on that deferred start.
 */
using System;
using UnityEngine;

public class BuyImprovementScenario : MonoBehaviour, ITutorialScenario
{
	public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
	public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

	[SerializeField] private GuiController guiController;
	[SerializeField] private TutorialHand tutorialHand;

	[SerializeField] private TabButtonSpript labButton;
	[SerializeField] private TabButtonSpript labPanel;
	[SerializeField] private ButtonInLaboratory upgradeButton;
	[SerializeField] private CapsuleProgress capsuleProgress;

	private ImportantUiElement importantButton;

	public TypeTutorialScenario GetTypeTutorialScenario => TypeTutorialScenario.BuyImprovement;

	public bool TryToActivateTutorialScenario()
	{
		// Threshold of five opened cats: with 4 opened the method subscribes and returns false,
		// leaving the scenario pending.
		if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 5)
		{
			StartScenario();
			return true;
		}

		// Stays subscribed across every popup-count change until the check in
		// CheckConditionsForStart succeeds.
		BasePopup.CountPopupsChangedEvent += CheckConditionsForStart;
		return false;
	}

	/// <summary>
	/// Wraps the parameterless check so it can be attached to the int-carrying
	/// CountPopupsChangedEvent; the count argument is unused.
	/// </summary>
	private void CheckConditionsForStart(int value)
	{
		CheckConditionsForStart();
	}

	private void CheckConditionsForStart()
	{
		// Uses the static popup count rather than the event argument; e.g. 5 cats with a popup
		// still showing returns here, and the next change down to 0 popups starts the scenario.
		if (BasePopup.GetCountPopups > 0 || PlayerData.PlayerProgressData.GetCountOpenedCats() < 5)
		{
			return;
		}

		// Unsubscribed before the start so that later popup changes cannot trigger the scenario
		// again.
		BasePopup.CountPopupsChangedEvent -= CheckConditionsForStart;
		// Raised before StartScenario, so listeners learn of the start before the finished event
		// fires inside it.
		TutorialScenarioStartedEvent?.Invoke(GetTypeTutorialScenario);
		StartScenario();
	}

	private void StartScenario()
	{
		// Shown through the GuiController singleton; the serialized guiController field is not
		// used on this path.
		GuiController.Instance.MainGameWindow.GetShopsButtons.ShowUpgradeButton();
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
			tutorialHand.Move(upgradeButton.transform.position, 0.5f, true, () => { tutorialHand.Clicking(); });
			importantButton = upgradeButton.gameObject.AddComponent<ImportantUiElement>();
			importantButton.Init();
			GuiController.ChangedCountOfActivePopupEvent += ClickedOpenUpgradeShopPopup;
		};

		labPanel.ShowButton();
	}

	private void ClickedOpenUpgradeShopPopup()
	{
		GuiController.ChangedCountOfActivePopupEvent -= ClickedOpenUpgradeShopPopup;

		Destroy(importantButton);
		importantButton = null;
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		tutorialHand.gameObject.SetActive(false);
		guiController.SetBlockOfPopupCanvas(true);

		UpgradeShopPopup upgradeShopPopup = guiController.GetActivePopup<UpgradeShopPopup>();
		upgradeShopPopup.OpenedEvent += UpgradeShopPopupOpened;
	}

	private void UpgradeShopPopupOpened()
	{
		UpgradeShopPopup upgradeShopPopup = guiController.GetActivePopup<UpgradeShopPopup>();
		upgradeShopPopup.OpenedEvent -= UpgradeShopPopupOpened;

		GameObject firstButton = upgradeShopPopup.GetBuyForCoinsButtonInTheFirstElement();

		tutorialHand.gameObject.SetActive(true);
		tutorialHand.Move(firstButton.transform.position, 0.5f, false, () => { tutorialHand.Clicking(); });
		importantButton = firstButton.AddComponent<ImportantUiElement>();
		importantButton.Init();
		importantButton.ClickEvent += ImprovementBought;

		PlayerData.PlayerResourcesData.AddMoney(99d, TypeMoney.Coin, false);
	}

	private void ImprovementBought()
	{
		Destroy(importantButton);
		importantButton = null;
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		tutorialHand.gameObject.SetActive(false);
		UpgradeShopPopup upgradeShopPopup = guiController.GetActivePopup<UpgradeShopPopup>();
		upgradeShopPopup.Close();

		BasePopup.CountPopupsChangedEvent += UpgradeShopPopupClosed;
	}

	private void UpgradeShopPopupClosed(int countPopups)
	{
		BasePopup.CountPopupsChangedEvent -= UpgradeShopPopupClosed;
		guiController.SetBlockOfPopupCanvas(false);
		guiController.SetBlockOfMainCanvas(false, true);
		capsuleProgress.ShowAnimation();

		FinishTutorial();
	}

	private void FinishTutorial()
	{
		TutorialScenarioFinishedEvent?.Invoke(GetTypeTutorialScenario);
		// Nulling the event after invoking means each subscriber is notified at most once.
		TutorialScenarioFinishedEvent = null;
	}
}
