/*
 * Main game screen UI hub: it owns the region buttons, shop buttons, the offer and magnet
 * slide-out tabs and the lab close button, and turns player progress into what those controls
 * show. Region and restart requests are checked here, then reported through the failed and success
 * events rather than acted on directly. Init must run before the tabs are shown or hidden, because
 * it places both tabs hidden and subscribes attention refreshes to newly opened cats. Start
 * refreshes the region buttons once the canvas layout is up to date.
 */
using System;
using System.Linq;
using UnityEngine;
using Dordevel;

public class MainGameWindow : MonoBehaviour
{
    public event Action ChooseRegionFailedEvent;
    public event Action<int> ChooseRegionSuccessEvent;
    public event Action RestartGameFailedEvent;
    public event Action RestartGameSuccessEvent;
    
    private bool labButtonActive = true;

    [SerializeField]
    private ShopsButtons shopsButtons;
    [SerializeField]
    private RegionButtonsController regionButtonsController;
    [SerializeField]
    private TabButtonSpript offerPurchaseTab;
    [SerializeField]
    private TabButtonSpript magnetButtonSpript;
    [SerializeField]
    private GameObject closeLabBigButton;
    [SerializeField]
    private CapsuleProgress capsuleProgress;
    [SerializeField]
    private Transform diamondTextTransform;
    [SerializeField]
    private Transform mergeProgressTarget;

    public void Init()
    {
        offerPurchaseTab.Init();
        magnetButtonSpript.Init();
        // The lambda is never unsubscribed, so each call to Init adds one more refresh per opened
        // cat.
        PlayerData.PlayerProgressData.OpenedNewCatEvent += () => { RefreshAttentions(); };
    }

    public ShopsButtons GetShopsButtons
    {
        get { return shopsButtons; }
    }

    public CapsuleProgress GetCapsuleProgress
    {
        get { return capsuleProgress; }
    }

    public Vector3 GetDiamondPanelPosition
    {
        get { return diamondTextTransform.position; }
    }

    private void Start()
    {
        // Forces layout first so the region buttons are placed from current canvas sizes.
        Canvas.ForceUpdateCanvases();
        RefreshRegionButtons();
    }

    public bool CanClickOnRegionButtons
    {
        set { regionButtonsController.CanClickOnButton = value; }
    }

    public RegionButtonsController GetRegionButtonsController
    {
        get { return regionButtonsController; }
    }
    
    /// <summary>
    /// Example: 3 opened regions shows 3 buttons and puts the lock at index 3 if 4 fits within
    /// MaxNumberOfRegion, otherwise -1 is passed. A count of 1 shows no buttons and puts the lock
    /// at index 0. The restart button appears only while the actual region is the last index,
    /// MaxNumberOfRegion - 1.
    /// </summary>
    public void RefreshRegionButtons()
    {
        int openedRegions = PlayerData.PlayerProgressData.GetCountOpenedRegions;

        if (openedRegions == 1) openedRegions = 0;
        
        regionButtonsController.ShowButtons(openedRegions);

        openedRegions++;
        regionButtonsController.ShowLockButton(openedRegions <= Constants.MaxNumberOfRegion ? openedRegions - 1 : -1);
        regionButtonsController.SetActiveRegionButton(PlayerData.ActualRegion, false);
        regionButtonsController.ShowRestartGameButton(PlayerData.ActualRegion + 1 == Constants.MaxNumberOfRegion);
    }

    public void TryChangeRegion(int idRegion)
    {
        // -1 is the value treated as an unavailable region; it only raises the failed event.
        if (idRegion == -1)
        {
            if (ChooseRegionFailedEvent != null)
            {
                ChooseRegionFailedEvent();
            }
            return;
        }
		
        // Choosing the current region does nothing and is not counted as a change.
        if (PlayerData.ActualRegion == idRegion) return;

	    // An interstitial is considered only after more than 2 counted changes, when one is
	    // loaded, no tutorial is running and the shared ad timer allows it.
	    if (PlayerData.PlayerStatisticData.CountChangeRegions > 2 &&
	        DordevelLocator.getPlugin().IsInterstitialLoaded &&
	        !TutorialController.Instance.IsTutorialActive() &&
	        AdsBehaviour.CanShowInterstitial)
	    {
            // NoAds players skip the ad but the timer is still reset, so the next ad window is
            // measured the same way for everyone.
            if (!PlayerData.PlayerResourcesData.NoAds) DordevelLocator.getPlugin().ShowInterstitial();
		    AdsBehaviour.ResetTimer();
	    }
	    
        PlayerData.PlayerStatisticData.CountChangeRegions += 1;
        
        regionButtonsController.ShowRestartGameButton(false);
        regionButtonsController.SetActiveRegionButton(idRegion, true);
        
        if (ChooseRegionSuccessEvent != null)
        {
            ChooseRegionSuccessEvent(idRegion);
        }
    }

    public void RefreshAttentions()
    {
        shopsButtons.RefreshAttentions();
    }
    
    public Vector3 GetProgressPosition
    {
        get { return mergeProgressTarget.position; }
    }

    public Vector3 GetOfferPurchaseButtonPosition
    {
        get { return offerPurchaseTab.transform.position; }
    }

    public void SetActiveOfferPurchaseButton(bool value)
    {
        if (value)
        {
            offerPurchaseTab.ShowButton();
        }
        else
        {
            offerPurchaseTab.HideButton();
        }
    }
    
    public void TryOpenOfferPopup()
    {
        GuiController.Instance.OpenOfferPurchase();
    }

    public void SetActiveMagnetButton(bool value)
    {
        if (value)
        {
            magnetButtonSpript.ShowButton();
        }
        else
        {
            magnetButtonSpript.HideButton();
        }
    }

    public void SetActiveLabButton(bool value)
    {
        labButtonActive = value;
    }

    public void TryRestartGame()
    {
        // Restarting requires at least 4 opened cats in region index 4; fewer raises the failed
        // event.
        if (PlayerData.PlayerProgressData.GetCountOpenedCatsInRegion(4) < 4)
        {
            if (RestartGameFailedEvent != null)
            {
                RestartGameFailedEvent();
            }
        }
        else
        {
            if (RestartGameSuccessEvent != null)
            {
                RestartGameSuccessEvent();
            }
        }
    }

    public void LapPanelOpen()
    {
        closeLabBigButton.SetActive(true);
    }

    public void LabPanelClose()
    {
        closeLabBigButton.SetActive(false);
    }

    /// <summary>
    /// Opens the magnet popup when there is something to merge: more than 2 capsules, counted only
    /// in region 0, or at least 2 cats sharing an Id in the actual region. Example: cat Ids a, a, b
    /// give groups of 2 and 1, so countCats is 2 and the popup opens.
    /// </summary>
    public void TryApplyMagnet()
    {
        int countCapsules = PlayerData.ActualRegion == 0 ? PlayerData.PlayerResourcesData.GetCountCapsules : 0;
        int countCats = 0;
        
        var groups = PlayerData.PlayerResourcesData.GetCatsInRegion(PlayerData.ActualRegion).GroupBy(x => x.Id);

        // The guard is needed because Max throws on an empty sequence; with no cats countCats
        // stays 0.
        if (groups.Count() != 0)
        {
            countCats = groups.Max(Enumerable.Count);
        }

        if (countCapsules > 2 || countCats > 1)
        {
            GuiController.Instance.OpenMagnetPopup();
        }
        else
        {
            GuiController.Instance.OpenNoGoodsInformation("no_cats_message");
        }
    }

    public GameObject GetTheFirstRegionButton()
    {
        // Throws if the controller has no buttons; the second-button getter needs at least two.
        return regionButtonsController.GetRegionButtons()[0].gameObject;
    }

    public GameObject GetTheSecondRegionButton()
    {
        return regionButtonsController.GetRegionButtons()[1].gameObject;
    }
}
