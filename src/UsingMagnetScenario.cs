/*
 * Runs one tutorial scenario that depends on the opened-cat count and the magnet button.
 * Activation either starts at once when the count reaches 7, creating capsules first if needed, or
 * waits on popup-count changes until no popup is open and the count is met. Starting subscribes to
 * region changes so that the magnet button is shown once the player is in region 0, and reports
 * the scenario finished right away. A separate handler chain guides the player through the magnet
 * popup and unblocks the canvases when magnet usage ends.
 */
using System;
using UnityEngine;

public class UsingMagnetScenario : MonoBehaviour, ITutorialScenario
{
    public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
    public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

    [SerializeField]
    private GameController gameController;

    [SerializeField]
    private GuiController guiController;

    [SerializeField]
    private TutorialHand tutorialHand;

    [SerializeField]
    private TabButtonSpript magnetButton;

    private ImportantUiElement importantButton;

    public TypeTutorialScenario GetTypeTutorialScenario { get { return TypeTutorialScenario.UsingMagnet; } } 

    public bool TryToActivateTutorialScenario()
    {
        // On this immediate path TutorialScenarioStartedEvent is not raised; only the deferred
        // path through CheckConditionsForStart raises it.
        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 7)
        {
            StartScenarioAfterCreateCapsules();
            return true;
        }
        // The handler stays subscribed until CheckConditionsForStart sees no open popups and
        // enough opened cats, then it unsubscribes itself.
        BasePopup.CountPopupsChangedEvent += CheckConditionsForStart;
        return false;
    }

    private void CheckConditionsForStart(int value)
    {
        CheckConditionsForStart();
    }

    private void CheckConditionsForStart()
    {
        if (BasePopup.GetCountPopups > 0 || PlayerData.PlayerProgressData.GetCountOpenedCats() < 7)
            return;
        
        BasePopup.CountPopupsChangedEvent -= CheckConditionsForStart;
        if (TutorialScenarioStartedEvent != null)
            TutorialScenarioStartedEvent(GetTypeTutorialScenario);
        StartScenario();
    }

    private void PlayerIsInTheFirstWord()
    {
        if (PlayerData.ActualRegion != 0)
            return;
        // Unsubscribing before showing the button means it is shown only on the first arrival in
        // region 0.
        GameController.Instance.ChangeRegionFinishedEvent -= PlayerIsInTheFirstWord;
        GuiController.Instance.MainGameWindow.GetShopsButtons.ShowMagnetButton();
    }

    private void StartScenario()
    {
        GameController.Instance.ChangeRegionFinishedEvent += PlayerIsInTheFirstWord;
        FinishTutorial();
    }

    private void StartScenarioAfterCreateCapsules()
    {
        guiController.SetBlockOfMainCanvas(true);
        // Example: 3 cats in region 0 plus 2 capsules gives 5, so 2 capsules are created; at 7 or
        // more, none are.
        int needToCreateCapsules = PlayerData.PlayerResourcesData.GetCountCatsByRegion(0) + PlayerData.PlayerResourcesData.GetCountCapsules;
        needToCreateCapsules = 7 - needToCreateCapsules;
        if(needToCreateCapsules > 0)
        {
            for (int i = 0; i < needToCreateCapsules; i++)
            {
                gameController.CreateNewCapsule();
            }
            // The main canvas blocked above stays blocked during this delay and is only unblocked
            // in OnFinishUsageMagnet.
            DG.Tweening.DOVirtual.DelayedCall(2f, StartScenario);
        }
        else
        {
            StartScenario();
        }
    }

    private void ClickedOpenMagnetPopup()
    {
        GuiController.ChangedCountOfActivePopupEvent -= ClickedOpenMagnetPopup;
        guiController.SetBlockOfPopupCanvas(true);
        var popup = guiController.GetActivePopup<MagnetPopup>();
        popup.OpenedEvent += MagnetPopupOpened;
    }

    private void MagnetPopupOpened()
    {
        var popup = guiController.GetActivePopup<MagnetPopup>();
        popup.OpenedEvent -= MagnetPopupOpened;
        var button = popup.GetUseMagnetButton();
        tutorialHand.gameObject.SetActive(true);
        tutorialHand.Move(button.transform.position, 0.5f, false, () => { tutorialHand.Clicking(); });
        // The added component's click leads to MagnetStartUsage, which destroys this component
        // again and hides the hand.
        importantButton = button.AddComponent<ImportantUiElement>();
        importantButton.Init();
        importantButton.ClickEvent += MagnetStartUsage;
        PlayerData.PlayerResourcesData.AddMoney(1f, TypeMoney.Diamond);
    }

    private void MagnetStartUsage()
    {
        Destroy(importantButton);
        importantButton = null;
        tutorialHand.StopMove();
        tutorialHand.StopClicking();
        tutorialHand.gameObject.SetActive(false);
        // This handler is subscribed only after the click, so the tutorial finishes when the game
        // controller reports that magnet usage has ended.
        gameController.MagnetUsageFinishedEvent += OnFinishUsageMagnet;
    }

    private void OnFinishUsageMagnet()
    {
        gameController.MagnetUsageFinishedEvent -= OnFinishUsageMagnet;
        guiController.SetBlockOfPopupCanvas(false);
        guiController.SetBlockOfMainCanvas(false, true);
        FinishTutorial();
    }

    private void FinishTutorial()
    {
        if (TutorialScenarioFinishedEvent != null)
            TutorialScenarioFinishedEvent(GetTypeTutorialScenario);
        // Clearing all subscribers makes the finished notification fire at most once; later calls
        // raise nothing.
        TutorialScenarioFinishedEvent = null;
    }
}
