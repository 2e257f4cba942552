/*
 * Runs the main game loop for cats, capsules and coins. Init builds the region-change and
 * creature-creation helpers and wires GUI, store, cat and capsule events to them, and Start then
 * activates region 0, starts the capsule timer and credits any time spent away. After that, each
 * TimeController update tick (unless paused) pays coins once per second and creates a capsule
 * whenever its countdown ends and there is room. GameContinue turns the saved sync time into
 * offline capsules and coins, and SetPauseGame freezes both the tick work and the capsule timer,
 * for example while the collect popup is open.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Init, after the helper objects it relies on already exist.
    /// </summary>
    public static GameController Instance;
    public event Action MagnetUsageFinishedEvent;
    public event Action ChangeRegionFinishedEvent;

    [SerializeField] private CatController catController;
    [SerializeField] private CapsuleController capsuleController;
    [SerializeField] private OldMagnetController oldMagnetController;

    private ChangeRegionLogic changeRegionLogic;
    private CreateCreaturesAndCapsulesLogic createCreaturesAndCapsulesLogic;

    /// <summary>
    /// Seconds left until the next per-second coin payout; reset to 1 after each payout.
    /// </summary>
    private float addCoinsPerSecondTime;
    /// <summary>
    /// Seconds left until the next capsule. It starts at 0, so the first tick that allows a capsule
    /// creates one at once.
    /// </summary>
    private float nowTimeTillAddCapusle;

    private bool isGamePaused;

    /// <summary>
    /// Reads through changeRegionLogic, so it can only be used after Init has run.
    /// </summary>
    public bool IsChangingRegion
    {
        get
        {
            return changeRegionLogic.IsChangingRegion;
        }
    }

    /// <summary>
    /// Must run before Start, which uses changeRegionLogic. The two helper objects are built first
    /// because the event subscriptions below point at their methods.
    /// </summary>
    public void Init()
    {
        SoundController.Volume = PlayerData.SoundVolume;

        createCreaturesAndCapsulesLogic = new CreateCreaturesAndCapsulesLogic(catController, capsuleController);
        changeRegionLogic = new ChangeRegionLogic(catController, capsuleController, createCreaturesAndCapsulesLogic, CallChangeRegionFinishedEvent);
        Instance = this;

        catController.Init();
        catController.CreatedNewCatEvent += CalculateCoinsPerSecond;
        capsuleController.Init();

        capsuleController.CapsuleOpenedEvent += createCreaturesAndCapsulesLogic.CreateCatFromCapsule;
        CalculateCoinsPerSecond();
        StoreController.Instance.BuyCompliteEvent += PurchaseCompliteHandler;

        GuiController.Instance.StartChangeRegionEvent += changeRegionLogic.StartChangeRegionHandler;
        GuiController.Instance.EndChangeRegionEvent += changeRegionLogic.CompliteProcessOfChangingRegion;

        GuiController.Instance.StartRestartGameEvent += RestartGame;
        oldMagnetController.Init();
        // The MagnetUsageLogic instance is created inline, and the event subscription is the only
        // reference to it kept here.
        GuiController.Instance.StartMagnetProcessEvent += new MagnetUsageLogic(catController, capsuleController, oldMagnetController, () => MagnetUsageFinishedEvent?.Invoke()).StartMagnetProcess;

        // The first-region fullness check is also run after a merge, after magnet use and after a
        // region change ends, so the region buttons stay current.
        CatController.CatsMergedEvent += (value) =>
        {
            GuiController.Instance.MainGameWindow.GetRegionButtonsController.CheckFullOfTheFirstRegion();
        };
        MagnetUsageFinishedEvent += GuiController.Instance.MainGameWindow.GetRegionButtonsController.CheckFullOfTheFirstRegion;
        GuiController.Instance.EndChangeRegionEvent += GuiController.Instance.MainGameWindow.GetRegionButtonsController.CheckFullOfTheFirstRegion;

        // Any leftover capsule timer is removed here; Start makes a fresh one through
        // CalculateNewTimeTillCreateCapsule.
        var timer = TimeController.Instance.GetTimer(TypeTimer.CreateCapsuleTimer);
        if (timer != null)
        {
            TimeController.Instance.DestroyTimer(timer);
        }
    }
    /// <summary>
    /// Replaces the capsule timer with one of 10 minus the capsule-time improvement level, e.g.
    /// level 3 gives 7.
    /// </summary>
    private void CalculateNewTimeTillCreateCapsule()
    {
        var timer = TimeController.Instance.GetTimer(TypeTimer.CreateCapsuleTimer);
        if (timer != null)
        {
            TimeController.Instance.DestroyTimer(timer);
        }
        TimeController.Instance.CreateTimer<TimerObject>(TypeTimer.CreateCapsuleTimer,
            10 - PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.CreatingCapsuleTime).Level);
    }

    private void Start()
    {
        PlayerData.PlayerStatisticData.NewSession();
        // Every money type other than Coin counts as diamonds and is added both to the session
        // total and to the whole-game total.
        PlayerData.PlayerResourcesData.RemoveMoneyEvent += (value, typeMoney) =>
        {
            if (typeMoney == TypeMoney.Coin)
            {
                PlayerData.PlayerStatisticData.SpendedCoins += (ulong)value;
            }
            else
            {
                PlayerData.PlayerStatisticData.SpendedDiamond += (ulong)value;
                PlayerData.PlayerStatisticData.SpentDiamondForAllGame += (ulong)value;
            }

            GuiController.Instance.MainGameWindow.RefreshAttentions();
        };
        changeRegionLogic.SetActiveRegion(0);
        CalculateNewTimeTillCreateCapsule();
        addCoinsPerSecondTime = 1f;
        GuiController.Instance.MainGameWindow.SetActiveLabButton(
            PlayerData.PlayerProgressData.IsTypeTutorialScenarioPassed(TypeTutorialScenario.BuyCat));
        GuiController.Instance.MainGameWindow.SetActiveMagnetButton(
            PlayerData.PlayerProgressData.IsTypeTutorialScenarioPassed(TypeTutorialScenario.UsingMagnet));

        // Offline earnings are only worked out when the tutorial allows normal play.
        if (TutorialController.Instance.CanStartNormalGame())
        {
            GameContinue();
        }

        TimeController.Instance.OnUpdateEvent += OnUpdateTimeController;

        GuiController.Instance.MainGameWindow.GetRegionButtonsController.CheckFullOfTheFirstRegion();
    }

    /// <summary>
    /// Called on each TimeController update. While paused, neither coins nor capsules advance.
    /// </summary>
    private void OnUpdateTimeController()
    {
        if (isGamePaused)
        {
            return;
        }

        CheckTimeTillAddCoinsPerSecond();

        CheckTimeTillAddNewCapsule();
    }

    /// <summary>
    /// Turns the time since the last save into capsules and coins. Example: now 1000, saved 400
    /// gives 600, halved to 300 s, so minutesOfAbsence is 5.
    /// </summary>
    public void GameContinue()
    {
        Debug.Log("GameContinue - " + isGamePaused);

        if (isGamePaused)
        {
            return;
        }

        double nowSyncTime = TimeController.Instance.GetSychTime();
        double savedSyncTime = PlayerData.GetSyncTimeOfLastSave;
        double timeOfAbsence = 0;

        Debug.Log("nowSyncTime = " + nowSyncTime);
        Debug.Log("savedSyncTime = " + savedSyncTime);

        // With no saved time yet, it just records now and grants nothing.
        if (savedSyncTime <= 0)
        {
            PlayerData.GetSyncTimeOfLastSave = nowSyncTime;
            return;
        }
        // A clock more than one second behind the save is treated as invalid. Sync time is reset
        // to the saved value, the game is unpaused, no rewards are given, and the saved time stays
        // unchanged.
        if ((timeOfAbsence = nowSyncTime - savedSyncTime) < -1)
        {
            TimeController.Instance.HardSetSyncTime(savedSyncTime);
            SetPauseGame(false);

            if (PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.AutoCollectCoins).IsBoughtForUsing)
            {
                GuiController.Instance.OpenStartCollectFailPopup();
            }
            return;
        }
        // The absence is measured from here on, so each one is paid once.
        PlayerData.GetSyncTimeOfLastSave = nowSyncTime;
        timeOfAbsence /= 2;
        Debug.Log("Time of absence:" + timeOfAbsence);
        // Less than one second after halving gives no reward.
        if (Math.Abs(timeOfAbsence) < 1)
        {
            return;
        }
        long minutesOfAbsence = (long)timeOfAbsence / 60;
        long secondsPerCapsule = 10L - PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.CreatingCapsuleTime).Level;
        // With level 2, 300 s / 8 s gives 37 capsules. The clamp keeps the count between 0 and the
        // room left in region 0 (the region limit minus capsules and region-0 cats).
        int countCreaturesInAbsenceTime = (int)(timeOfAbsence / secondsPerCapsule);
        int countAllCreaures = PlayerData.PlayerResourcesData.GetCountCapsules + PlayerData.PlayerResourcesData.GetCountCatsByRegion(0);
        countCreaturesInAbsenceTime = Mathf.Clamp(countCreaturesInAbsenceTime, 0, Constants.MaxNumberOfObjectsInRegion - countAllCreaures);
        for (int a = 0; a < countCreaturesInAbsenceTime; ++a)
        {
            createCreaturesAndCapsulesLogic.CreateNewCapsule();
        }

        var autoCollectImprovementInfo =
            PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.AutoCollectCoins);
        // Caps the paid absence at 2 hours plus 30 minutes per auto-collect level, e.g. level 2
        // gives 10800 s.
        var maxAutoCollectTime = (autoCollectImprovementInfo.Level * 0.5f + 2) * 3600;
        if (maxAutoCollectTime - timeOfAbsence <= 0)
        {
            timeOfAbsence = maxAutoCollectTime;
        }

        double timeOfDoubleCoins = 0;
        var doubleCoinsTimer = TimeController.Instance.GetTimer(TypeTimer.DoubleCoinsTimer);
        if (doubleCoinsTimer != null)
        {
            TimeSpan doubleCoinsTimeLeft = TimeController.Instance.GetTimeLeft(doubleCoinsTimer, TimeController.GetTimeLastSave());
            // Example: 100 s of double coins left and an absence of 300 gives -200. Only 100 s are
            // doubled, and the timer is destroyed and the rate recomputed.
            double doubleCoinsTick = doubleCoinsTimeLeft.TotalSeconds - timeOfAbsence;
            if (doubleCoinsTick <= 0)
            {
                timeOfDoubleCoins = doubleCoinsTimeLeft.TotalSeconds;
                TimeController.Instance.DestroyTimer(doubleCoinsTimer);
                CalculateCoinsPerSecond();

                DoubleMoneyManager.TryOpenOfferContinueX2Popup();
            }
            else
            {
                // Example: 500 s left and an absence of 300. All 300 s are doubled, and progress
                // becomes (300 + elapsed bonus time) / DoubleCoinsTime.
                timeOfDoubleCoins = timeOfAbsence;
                var elapsedBonusTime = Constants.DoubleCoinsTime - doubleCoinsTimeLeft.TotalSeconds;
                if (elapsedBonusTime <= 0)
                {
                    elapsedBonusTime = 0;
                }
                doubleCoinsTimer.SetCurrentProgress((float)(timeOfDoubleCoins + elapsedBonusTime) / Constants.DoubleCoinsTime, TimeController.Instance.GetCurrentTime());
            }
        }
        int seconds = Mathf.FloorToInt((float)timeOfDoubleCoins);
        timeOfAbsence -= seconds;
        // Doubled seconds pay twice the rate and the remaining seconds pay it once. With 100
        // doubled, 200 normal and rate 1, that is 200 + 200 = 400.
        double doubleCoins = seconds * PlayerData.PlayerResourcesData.CoinsPerSecond * 2;
        double fullCoins = doubleCoins + timeOfAbsence * PlayerData.PlayerResourcesData.CoinsPerSecond;

        // Without auto-collect bought, capsules are still created but no coins are paid.
        if (!autoCollectImprovementInfo.IsBoughtForUsing)
        {
            return;
        }
        // Absences of a minute or more pause the game until the collect popup's callback runs;
        // shorter ones are paid at once.
        if (minutesOfAbsence >= 1)
        {
            SetPauseGame(true);
            GuiController.Instance.OpenStartCollectPopup(fullCoins, () => SetPauseGame(false));
        }
        else
        {
            PlayerData.PlayerResourcesData.AddMoney(fullCoins, TypeMoney.Coin, true);
            Debug.Log("added fullCoins=" + fullCoins);
            SetPauseGame(false);
        }
    }

    /// <summary>
    /// Reads the capsule timer without a null check, so it expects Start to have created that
    /// timer.
    /// </summary>
    public void SetPauseGame(bool value)
    {
        isGamePaused = value;
        var timeController = TimeController.Instance;
        var capsuleTimer = timeController.GetTimer(TypeTimer.CreateCapsuleTimer);
        capsuleTimer.SetPause(value, timeController.GetCurrentTime());
    }

    public bool IsGamePaused
    {
        get
        {
            return isGamePaused;
        }
    }

    /// <summary>
    /// Generates 30 diamonds through a temporary CatMoneyGeneratorLogic that the using block
    /// disposes. It then asks to remove double.MaxValue coins, grants 30 diamonds, clears progress
    /// and recomputes the rate from the emptied data.
    /// </summary>
    private void RestartGame()
    {
        using (var tempLogic = new CatMoneyGeneratorLogic(null))
        {
            for (int i = 0; i < 30; i++)
            {
                tempLogic.GenerateDiamond(
                    CatsLifeZone.GetMinPointOfCatsLifeZone,
                    CatsLifeZone.GetMaxPointOfCatsLifeZone,
                    false);
            }
        }
        GuiController.Instance.MainGameWindow.TryChangeRegion(0);
        PlayerData.PlayerResourcesData.RemoveAllCatsAndCapsules();
        PlayerData.PlayerResourcesData.CoinsPerSecond = 0;
        PlayerData.PlayerResourcesData.RemoveMoney(double.MaxValue, TypeMoney.Coin, true, true);
        PlayerData.PlayerResourcesData.AddMoney(30, TypeMoney.Diamond, true);
        PlayerData.PlayerProgressData.ClearProgress();
        PlayerData.PlayerProgressData.AddLevelToUniverse(PlayerData.PlayerProgressData.GetActualUniverse);
        CalculateCoinsPerSecond();
    }

    private void PurchaseCompliteHandler(int count, TypeMoney typeMoney, string id)
    {
        // Purchases with this one product id skip the money grant and the save; the attention
        // refresh still runs for every purchase.
        if (id != "com.selrarel.spacecats.offernoads")
        {
            PlayerData.PlayerResourcesData.AddMoney(count, typeMoney, false);
            PlayerData.Save();
        }

        GuiController.Instance.MainGameWindow.RefreshAttentions();
        if (typeMoney == TypeMoney.Diamond)
        {
            GuiController.Instance.OpenTakeDiamondGoods(count, typeMoney, id);
        }
    }

    /// <summary>
    /// Counts down with Time.deltaTime and resets to exactly 1, so any overshoot past zero is
    /// dropped. With ticks of 0.3 s, the payout comes on the fourth tick.
    /// </summary>
    private void CheckTimeTillAddCoinsPerSecond()
    {
        addCoinsPerSecondTime -= Time.deltaTime;
        if (addCoinsPerSecondTime > 0)
        {
            return;
        }
        PlayerData.PlayerResourcesData.AddMoney(PlayerData.PlayerResourcesData.CoinsPerSecond, TypeMoney.Coin, true);
        GuiController.Instance.MainGameWindow.RefreshAttentions();
        addCoinsPerSecondTime = 1f;
    }

    private void CheckTimeTillAddNewCapsule()
    {
        var guiController = GuiController.Instance;
        var canCreateCapsule = createCreaturesAndCapsulesLogic.CanCreateCapsule();
        // The GUI is updated on every tick, even when no capsule can be made.
        guiController.MainGameWindow.GetCapsuleProgress.SetFullImage(!canCreateCapsule);
        // The interval comes from the improvement table's value, which is a separate source from
        // the 10 minus level used for the timer.
        var timeTillCreateCapsuleProgress =
            ImprovementsDB.GetImprovementLevelInfo(
                TypeImprovement.CreatingCapsuleTime,
                PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.CreatingCapsuleTime).Level)
                .Value;
        // Fill is 1 minus remaining over interval; for example, 2 s left of 8 gives 0.75.
        guiController.MainGameWindow.GetCapsuleProgress.SetFillAmmount(1 - nowTimeTillAddCapusle / timeTillCreateCapsuleProgress, timeTillCreateCapsuleProgress);
        GuiController.Instance.MainGameWindow.GetRegionButtonsController.CheckFullOfTheFirstRegion();
        // While no capsule may be created, the countdown holds its current value.
        if (!canCreateCapsule)
        {
            return;
        }

        nowTimeTillAddCapusle -= Time.deltaTime;
        if (nowTimeTillAddCapusle > 0)
        {
            return;
        }
        nowTimeTillAddCapusle = 0;
        createCreaturesAndCapsulesLogic.CreateNewCapsule();
        nowTimeTillAddCapusle = timeTillCreateCapsuleProgress;
    }

    /// <summary>
    /// Sums count times rate for each cat id, but the last entry uses the number of opened cats in
    /// region 4. With rates 1, 5 and 20, counts of 2 and 1, and 3 opened, the result is 2 + 5 + 60
    /// = 67. An empty table gives 0.
    /// </summary>
    public void CalculateCoinsPerSecond()
    {
        float coinsPerSecond = 0f;
        CatDBItem[] infos = CatsAndUniversesDB.GetAllCatInfos(PlayerData.PlayerProgressData.GetActualUniverse);
        for (int a = 0; a < infos.Length; ++a)
        {
            if (a != infos.Length - 1)
            {
                coinsPerSecond += PlayerData.PlayerResourcesData.GetCountCatsById(a) * infos[a].CoinPerSecond;
            }
            else
            {
                coinsPerSecond += PlayerData.PlayerProgressData.GetCountOpenedCatsInRegion(4) * infos[a].CoinPerSecond;
            }
        }
        PlayerData.PlayerResourcesData.CoinsPerSecond = coinsPerSecond;
    }

    public void CreateNewCapsule()
    {
        createCreaturesAndCapsulesLogic.CreateNewCapsule();
    }

    public void StartShowLightings()
    {
        catController.StartLightingActiveCats();
    }

    /// <summary>
    /// The null check covers the case where nothing is subscribed.
    /// </summary>
    private void CallChangeRegionFinishedEvent()
    {
        if (ChangeRegionFinishedEvent != null)
        {
            ChangeRegionFinishedEvent();
        }
    }

    /// <summary>
    /// All cats are deactivated first so that only the actual region's cats are shown again.
    /// </summary>
    public void RefreshCats()
    {
        catController.DeactivateAllCats();
        changeRegionLogic.SetActiveRegion(PlayerData.ActualRegion);
    }

    public void CreateCat(int idNewCat, Vector3 position, bool willShowLight)
    {
        createCreaturesAndCapsulesLogic.CreateCat(idNewCat, position, willShowLight);
    }
}
