/*
 * Starts the scene's pools and controllers in a fixed order in Awake and reacts to the app losing
 * focus, pausing and resuming. Losing focus saves player data. Pausing outside the tutorial
 * schedules one local reminder under id 0 and hides the banner. Resuming shows the banner unless
 * ads are off and clears pending notifications. Every notification call sits in a try with an
 * empty catch, so its exceptions are swallowed.
 */
using Dordevel;
using UnityEngine;

public class MainGameController : MonoBehaviour
{
    [SerializeField] private Texture2D notificationIcoTexture2D;

    [SerializeField] private GuiController guiController;
    [SerializeField] private GameController gameController;

    [SerializeField] private TestOnMobileController testOnMobileController;

    [SerializeField] private MoneyObjectsPool moneyObjectsPool;
    [SerializeField] private MergeCloudObjectsPool mergeCloudObjectPool;
    [SerializeField] private SparkObjectPool sparkObjectPool;

    [SerializeField] private TutorialController tutorialController;

    [SerializeField] private OfferPurchasesController offerPurchasesController;

    private void Awake()
    {
        // Turns off Debug log output for the rest of the session before any Init call runs.
        Debug.logger.logEnabled = false;
        
        moneyObjectsPool.Init();
        mergeCloudObjectPool.Init();
        
        guiController.Init();
        gameController.Init();

        testOnMobileController.Init();
        sparkObjectPool.Init();
        
        tutorialController.Init();
        
        offerPurchasesController.Init();
    }

    public void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // Returns right after saving, so notifications are only cancelled when focus comes
            // back.
            PlayerData.Save();
            return;
        }

        try
        {
            LocalNotification.CancelAllNotifications();
            // Also cancels id 0 by name, the id the pause reminder is scheduled under.
            LocalNotification.CancelNotification(0);
        }
        catch
        {
            
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // While the tutorial is active, pausing schedules nothing and leaves the banner alone, and
        // resuming cancels nothing.
        if (TutorialController.Instance.IsTutorialActive())
        {
            return;
        }
        if (pause)
        {
            // Starts at two hours and adds half an hour per AutoCollectCoins level; level 2 gives
            // (2 * 0.5 + 2) * 3600 = 10800.
            var time = (int) ((PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.AutoCollectCoins).Level * 0.5f + 2f) * 3600f);
            try
            {
                // Cancelling id 0 first replaces an earlier reminder instead of leaving two.
                LocalNotification.CancelNotification(0);
                LocalNotification.SendNotification(
                    0, 
                    time, 
                    Localizator.Translate("notification_title", SystemLanguage.Unknown),
                    Localizator.Translate("notification_text", SystemLanguage.Unknown), 
                    LocalNotification.AndroidSmallIcon.Crystal, notificationIcoTexture2D, true, false);
            }
            catch
            {
                
            }

            // Runs even if scheduling threw, because the empty catch lets execution continue.
            DordevelLocator.getPlugin().HideBanner();
        }
        else
        {
            // Players with NoAds keep the banner hidden after resuming.
            if (!PlayerData.PlayerResourcesData.NoAds)
            {
                DordevelLocator.getPlugin().ShowBanner();
            }
            try
            {
                LocalNotification.CancelAllNotifications();
                LocalNotification.CancelNotification(0);
            }
            catch
            {
                
            }
        }
    }
}
