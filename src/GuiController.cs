/*
 * Central UI hub that wires the main window, popups, blur and region changes together. Init must
 * run first: it sets the static Instance, adds the raycaster that SetBlockOfMainCanvas relies on,
 * and subscribes to window, popup and back-button events. Each Open method does its own setup,
 * such as unblurring the money panel, an interstitial check or analytics. It then goes through
 * OpenPopup, which has GuiPopupController build the popup, blocks the main canvas and tracks the
 * popup in activePopups until it closes. A region change raises StartChangeRegionEvent at once,
 * while PlayerData.ActualRegion and EndChangeRegionEvent change only when the background
 * transition finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class GuiController : MonoBehaviour
{
    public static GuiController Instance;
    /// <summary>
    /// Static, unlike the other events, and raised each time a popup is added to or removed from
    /// activePopups.
    /// </summary>
    public static event Action ChangedCountOfActivePopupEvent;
    public event Action<int> StartChangeRegionEvent;
    public event Action EndChangeRegionEvent;
    public event Action StartMagnetProcessEvent;
    public event Action StartRestartGameEvent;

    public MainGameWindow MainGameWindow;
    [SerializeField] private GuiPopupController guiPopupController;
    [SerializeField] private GuiUnblurController guiUnblurController;

    [SerializeField] private GameObject blockPanelOfMainCanvas;
    [SerializeField] private GameObject blockPanelOfPopupCanvas;

    [SerializeField] private BackGroundChangerScript backGroundChangerScript;
    [SerializeField] private BlurManager blurManager;

    [SerializeField] private DiamondPanelGlare diamondGlareAnimation;

    /// <summary>
    /// Popups opened through OpenPopup and not yet closed, in opening order; GetActivePopup
    /// searches this list.
    /// </summary>
    private List<BasePopup> activePopups;
    private GraphicRaycaster graphicRaycasterOfBlockPanelOfMainCanvas;

    public void Init()
    {
        blurManager.Init();

        Instance = this;
        // Added at runtime so SetBlockOfMainCanvas can switch which object types block its
        // raycasts; it has to exist before the two calls just below.
        graphicRaycasterOfBlockPanelOfMainCanvas = blockPanelOfMainCanvas.AddComponent<GraphicRaycaster>();

        SetBlockOfMainCanvas(false);
        SetBlockOfPopupCanvas(false);

        MainGameWindow.Init();

        PlayerData.PlayerProgressData.OpenedNewCatEvent += MainGameWindow.RefreshRegionButtons;
        MainGameWindow.ChooseRegionFailedEvent += OpenLockedRegionPopup;
        MainGameWindow.ChooseRegionSuccessEvent += StartChangeRegion;
        MainGameWindow.RestartGameFailedEvent += OpenFailRestartGamePopup;
        MainGameWindow.RestartGameSuccessEvent += OpenSuccessRestartGamePopup;

        // The diamond glare animates only while no popup is open and stops as soon as the count
        // rises above zero.
        BasePopup.CountPopupsChangedEvent += (int value) =>
        {
            if (value == 0)
            {
                diamondGlareAnimation.StartGlaring();
            }
            else
            {
                diamondGlareAnimation.StopGlaring();
            }
        };
        
        backGroundChangerScript.Init();
        backGroundChangerScript.StartChangeRegion(0, false, Constants.TimeOfChangingBackgrounds);
        activePopups = new List<BasePopup>(5);

        guiUnblurController.Init();
        BasePopup.BlurChangedEvent += () =>
        {
            // With exactly one popup open the money panel keeps its current parent; at any other
            // count it goes back to its default parent.
            if (BasePopup.GetCountPopups == 1)
            {
                return;
            }
            guiUnblurController.SetBlurMoneyInformation();
        };

        BackPressHandler.BackPressEvent += () =>
        {
            // The quit popup opens on back press only when the popup count is zero.
            if (BasePopup.GetCountPopups == 0)
            {
                OpenQuitPopup();
            }
        };
    }

    public GuiPopupController GetPopupController => guiPopupController;

    public T GetActivePopup<T>() where T : BasePopup
    {
        // Returns the first open popup of type T in opening order, or null when there is none,
        // since casting null to a reference type succeeds.
        var value = activePopups.FirstOrDefault(x => x is T);
        return (T) (value);
    }

    public void SetBlockOfMainCanvas(bool value, bool canClickGameObjects = true)
    {
        blockPanelOfMainCanvas.SetActive(value);
        // Passing true for canClickGameObjects sets BlockingObjects.TwoD and passing false sets
        // None; the panel's active state is set independently of this.
        graphicRaycasterOfBlockPanelOfMainCanvas.blockingObjects = canClickGameObjects
            ? GraphicRaycaster.BlockingObjects.TwoD
            : GraphicRaycaster.BlockingObjects.None;
    }

    public void SetBlockOfPopupCanvas(bool value) => blockPanelOfPopupCanvas.SetActive(value);

    private void StartChangeRegion(int idRegion)
    {
        Analitics.WorldButtonPressed(idRegion);
        // The changer drops its listeners after each finished change, so this handler runs once.
        backGroundChangerScript.BackGroundChangedEvent += () =>
        {
            PlayerData.ActualRegion = idRegion;
            EndChangeRegionEvent?.Invoke();
        };

        backGroundChangerScript.StartChangeRegion(idRegion, true, Constants.TimeOfChangingBackgrounds);

        // Raised after the transition starts but before ActualRegion changes, so listeners still
        // read the old region here.
        StartChangeRegionEvent?.Invoke(idRegion);
    }

    public void OpenCatsShopPopup()
    {
        // The interstitial is skipped on the very first opening, because the counter is raised
        // only after the popup opens. With NoAds the ad is not shown, but the cooldown timer is
        // still reset.
        if (PlayerData.PlayerStatisticData.CountOpenedCatsShop != 0 && DordevelLocator.getPlugin().IsInterstitialLoaded
            && !TutorialController.Instance.IsTutorialActive() && AdsBehaviour.CanShowInterstitial)
        {
            if (!PlayerData.PlayerResourcesData.NoAds)
            {
                DordevelLocator.getPlugin().ShowInterstitial();
            }
            AdsBehaviour.ResetTimer();
        }
        
        guiUnblurController.SetUnblurMoneyInformation();
        var popup = OpenPopup(TypePopup.CatsShop);
        popup.ClosedEvent += value => GameController.Instance.StartShowLightings();
        PlayerData.PlayerStatisticData.CountOpenedCatsShop++;
    }

    public BasePopup OpenDoubleCoinsPopup()
    {
        // Coins per second are recalculated before the popup is created.
        GameController.Instance.CalculateCoinsPerSecond();
        return OpenPopup(TypePopup.DoubleCoins);
    }

    public void OpenDoubleCoinsInfoPopup() => OpenDoubleCoinsPopup();
    public void OpenFailRestartGamePopup() => OpenPopup(TypePopup.FailRestartGame);

    public void OpenLockedRegionPopup() => OpenPopup(TypePopup.LockRegion);

    public void OpenMagnetPopup()
    {
        guiUnblurController.SetUnblurMoneyInformation();
        var popup = OpenPopup(TypePopup.Magnet);
        popup.NoEvent += () => { };
        popup.YesEvent += () =>
        {
            // On the first use only, a player with under one diamond is given one before the
            // balance check below.
            if (PlayerData.PlayerStatisticData.CountUsingMagnit == 0 && PlayerData.PlayerResourcesData.Diamonds < 1f)
            {
                PlayerData.PlayerResourcesData.AddMoney(1, TypeMoney.Diamond, false);
            }

            if (PlayerData.PlayerResourcesData.Diamonds < 1f)
            {
                OpenNoDiamondsPopup();
                return;
            }

            PlayerData.PlayerStatisticData.CountUsingMagnit++;
            GuiController.Instance.MainGameWindow.GetShopsButtons.RefreshAttentions();

            // The main canvas stays blocked for the magnet, because OpenPopup's close handler
            // leaves the block on while PlayerData.IsMagnetActivated is true.
            SetBlockOfMainCanvas(true);
            StartMagnetProcessEvent?.Invoke();
        };
    }

    public NewCatPopup OpenNewCatPopup() => OpenPopup(TypePopup.NewCat) as NewCatPopup;

    public BasePopup OpenNoCoinsPopup()
    {
        guiUnblurController.SetUnblurMoneyInformation();
        return OpenPopup(TypePopup.NoCoins);
    }

    public BasePopup OpenNoDiamondsPopup()
    {
        guiUnblurController.SetUnblurMoneyInformation();
        return OpenPopup(TypePopup.NoDiamonds);
    }

    public void OpenNoGoodsInformation(string text) => ((NoGoodsInformationPopup) OpenPopup(TypePopup.NoGoodsInformation))
        .SetText(text);

    public void OpenNoRoomPopup(int idCat, bool willOpenCatsShopPopup = true)
    {
        var popup = (NoRoomPopup) OpenPopup(TypePopup.NoRoom);
        // A Yes handler that opens the cats shop is added only when willOpenCatsShopPopup is true.
        if (willOpenCatsShopPopup)
        {
            popup.YesEvent += OpenCatsShopPopup;
        }

        popup.SetCatId(idCat);
    }

    public void OpenOfferPurchase() => OpenPopup(TypePopup.OfferPurchase);

    public void OpenProgressPlanetPopup() => OpenPopup(TypePopup.ProgressPlanet);

    public void OpenRateUsPopup()
    {
        var popup = OpenPopup(TypePopup.RateUs);
        popup.YesEvent += () =>
        {
            Analitics.RatedUs(true);
            Application.OpenURL("market://details?id=com.selrarel.evolution");
        };
        popup.NoEvent += () => { Analitics.RatedUs(false); };
    }

    public void OpenStartCollectPopup(double coins, Action callBackOnClosed)
    {
        guiUnblurController.SetUnblurMoneyInformation();
        var popup = (StartCollectPopup) OpenPopup(TypePopup.StartCollect);
        popup.SetCoins(coins);
        // Analytics receives the doubled amount, for example 150 for 75 coins.
        Analitics.AdsRequestX2(coins * 2);
        // callBackOnClosed runs however the popup closes, and a null callback would throw here.
        popup.ClosedEvent += value => { callBackOnClosed(); };
    }

    public void OpenStartCollectFailPopup()
    {
        guiUnblurController.SetUnblurMoneyInformation();
        OpenPopup(TypePopup.StartCollectFail);
    }

    public void OpenSettingsPopup() => OpenPopup(TypePopup.Settings);

    public void OpenStoreDiamond()
    {
        Analitics.InnappWindowOpen();
        OpenPopup(TypePopup.StoreDiamonds);
    }

    public void OpenSuccessRestartGamePopup() =>
        OpenPopup(TypePopup.SuccessRestartGame).YesEvent += () => { StartRestartGameEvent?.Invoke(); };

    public void OpenTakeDiamondGoods(int count, TypeMoney typeMoney, string id)
    {
        var popup = (TakeDiamondGoodsPopup) OpenPopup(TypePopup.TakeDiamondGoods);
        popup.SetGoods(id);
        Action giveMoneyEvent = () =>
        {
            PlayerData.PlayerResourcesData.RemoveMoney(count, typeMoney, false, false);
            PlayerData.PlayerResourcesData.AddMoney(count, typeMoney);
        };

        // Yes and No share one handler, so either answer removes count of typeMoney and then adds
        // the same amount back through AddMoney with its default arguments.
        popup.YesEvent += giveMoneyEvent;
        popup.NoEvent += giveMoneyEvent;
    }

    public void OpenUpgradePopup()
    {
        guiUnblurController.SetUnblurMoneyInformation();
        
        // Same interstitial gate as the cats shop but with its own opening counter, so the first
        // upgrade-shop opening shows no ad.
        if (PlayerData.PlayerStatisticData.CountOpenedUpgradeShop != 0 && DordevelLocator.getPlugin().IsInterstitialLoaded
            && !TutorialController.Instance.IsTutorialActive() && AdsBehaviour.CanShowInterstitial)
        {
            if (!PlayerData.PlayerResourcesData.NoAds)
            {
                DordevelLocator.getPlugin().ShowInterstitial();
            }
            AdsBehaviour.ResetTimer();
        }

        Analitics.AdsRequestDoubleCoins(0);
        OpenPopup(TypePopup.Upgrade);
        PlayerData.PlayerStatisticData.CountOpenedUpgradeShop++;
    }

    public void OpenWikiDetailPopup(int idCat)
    {
        var popup = (WikiDetailPopup) OpenPopup(TypePopup.WikiDetail);
        popup.SetCat(idCat);
        // Closing the detail with No reopens the wiki list, which runs the wiki's ad check again.
        popup.NoEvent += OpenWikiPopup;
    }

    public void OpenWikiPopup()
    {
        // Unlike the two shops, the wiki has no first-opening exemption from the interstitial.
        if (DordevelLocator.getPlugin().IsInterstitialLoaded && !TutorialController.Instance.IsTutorialActive() &&  AdsBehaviour.CanShowInterstitial)
        {
            if (!PlayerData.PlayerResourcesData.NoAds)
            {
                DordevelLocator.getPlugin().ShowInterstitial();
            }
            AdsBehaviour.ResetTimer();
        }
            
        Analitics.OpenWikiPopup();
        OpenPopup(TypePopup.Wiki);
    }

    private void OpenQuitPopup()
    {
        var popup = OpenPopup(TypePopup.Quit);
        popup.YesEvent += Application.Quit;
    }
    
    public void OpenOfferContinueX2Popup()
    {
        Analitics.AdsRequestDoubleCoins(1);
        OpenPopup(TypePopup.OfferContinueX2);
    }

    private BasePopup OpenPopup(TypePopup type)
    {
        var popup = guiPopupController.OpenPopup(type);
        // The main canvas is blocked for every popup; the close handler below unblocks it unless
        // the magnet is active.
        SetBlockOfMainCanvas(true);

        popup.SafeShow();
        // GuiPopupController subscribed its own close handler first, so the popup is disposed and
        // queued for destruction before this handler runs. Unity defers Destroy to the end of the
        // frame, so popupTemp is still usable for Remove.
        popup.ClosedEvent += popupTemp =>
        {
            if (!PlayerData.IsMagnetActivated)
            {
                SetBlockOfMainCanvas(false);
            }
            activePopups.Remove(popupTemp);
            ChangedCountOfActivePopupEvent?.Invoke();
        };

        activePopups.Add(popup);
        blockPanelOfPopupCanvas.transform.SetAsLastSibling();
        // Raised after the Add, so listeners see the new count.
        ChangedCountOfActivePopupEvent?.Invoke();

        return popup;
    }
}
