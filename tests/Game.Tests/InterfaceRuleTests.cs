/*
 * Checks the rules under the interface jobs, launching the game through IsolatedGame or
 * InterfacePlay.AfterTutorial, playing commands and asserting on the ad plugin, scheduled
 * notifications, popups and the analytics log. The tutorial-order test runs two launches on one
 * save, the second an hour ahead. It relies on each launch's fresh static state, so the second log
 * holds only its own events.
 */
using System.Linq;
using Xunit;

// The rules the interface jobs rest on: ad cooldown branches, the tutorial's order and save, and what waits for it.
public class InterfaceRuleTests
{
    /// <summary>
    /// Opens and closes the cat shop, taking two seconds of game time.
    /// </summary>
    const string OpenShopAndClose = "press GuiController.OpenCatsShopPopup;wait 1;press CatShopPopup.Close;wait 1";

    [Fact]
    public void InterstitialNeverShowsDuringTheTutorial()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        // Comics only, so the tutorial is still running: even past the cooldown, two shop openings
        // and a wiki opening show no ad.
        game.Run(IsolatedGame.ReadComics + ";wait 121;" + OpenShopAndClose + ";" + OpenShopAndClose
            + ";press GuiController.OpenWikiPopup;wait 1;press WikiPopup.Close;wait 1");
        Assert.True(game.Static("TutorialController", "Instance").IsTutorialActive());
        Assert.Equal(0, (int) game.Plugin().InterstitialsShown);
        game.Quit();
    }

    [Fact]
    public void InterstitialIsSkippedForNoAdsButItsCooldownStillRestarts()
    {
        var game = InterfacePlay.AfterTutorial();
        var plugin = game.Plugin();
        game.Resources().NoAds = true;
        // With NoAds the openings show nothing, yet the cooldown restarts: once NoAds is off, the
        // next opening still shows nothing until another 121 seconds pass.
        game.Run("wait 121;" + OpenShopAndClose + ";" + OpenShopAndClose);
        Assert.Equal(0, (int) plugin.InterstitialsShown);
        game.Resources().NoAds = false;
        game.Run(OpenShopAndClose);
        Assert.Equal(0, (int) plugin.InterstitialsShown);
        game.Run("wait 121;" + OpenShopAndClose);
        Assert.Equal(1, (int) plugin.InterstitialsShown);
        game.Quit();
    }

    [Fact]
    public void RegionChangeShowsAnInterstitialFromTheFourthChangeOn()
    {
        var game = InterfacePlay.AfterTutorial();
        var plugin = game.Plugin();
        // Three region changes after the cooldown show no ad; the fourth, back to region 0, shows
        // one.
        game.Run("wait 121;press MainGameWindow.TryChangeRegion 1;wait 2;press MainGameWindow.TryChangeRegion 0;wait 2;"
            + "press MainGameWindow.TryChangeRegion 1;wait 2");
        Assert.Equal(0, (int) plugin.InterstitialsShown);
        Assert.Contains("region: 0", game.Run("press MainGameWindow.TryChangeRegion 0;wait 2;show"));
        Assert.Equal(1, (int) plugin.InterstitialsShown);
        game.Quit();
    }

    [Fact]
    public void TutorialScenariosPassInOrderAndAnUnfinishedOneStartsAgainWithoutOfflineEarnings()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        game.Run(IsolatedGame.ReadComics + ";" + InterfacePlay.MergeTutorial);
        var progress = game.Progress();
        // Eight kinds in region 0 and a popup cycle pass five scenarios in order. RateUs stays
        // unpassed with its popup showing after pause and resume, and the save holds a synced
        // time.
        while (progress.GetCountOpenedCats() < 8)
        {
            progress.AddNewCatInRegion(0);
        }
        game.Run("press GuiController.OpenSettingsPopup;wait 1;press SimplePopup.PressNo;wait 3");
        Assert.Equal(new[] { "Merge", "BuyCat", "BuyImprovement", "UsingMagnet", "TravelBetweenRegion" }, PassedInOrder(game));
        Assert.Contains("popups: SimplePopup (RateUsPopup)", game.Run("pause;resume;wait 2;show"));
        Assert.True((double) game.Static("PlayerData", "GetSyncTimeOfLastSave") > 0);
        game.Quit();

        // An hour later the unfinished RateUs starts again with its popup. Creatures plus capsules
        // stay between 1 and 12, so the hour away did not fill the field.
        game = new IsolatedGame(save, 3600);
        var screen = game.Run("wait 3;show");
        Assert.Contains("popups: SimplePopup (RateUsPopup)", screen);
        var objects = Screen.Kinds(screen).Values.Sum() + Screen.Capsules(screen);
        Assert.InRange(objects, 1, 12);
        Assert.True(game.Static("TutorialController", "Instance").IsTutorialActive());
        game.Run("press SimplePopup.PressYes;wait 1");
        // This launch's log starts empty, so RateUs is the only scenario it records passing.
        Assert.Equal("RateUs", PassedInOrder(game).Single());
        Assert.True(game.Static("TutorialController", "Instance").IsTutorialPass());
        game.Quit();
    }

    [Fact]
    public void BackKeyAndPauseWaitForTheTutorial()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        game.Run(IsolatedGame.ReadComics);
        var plugin = game.Plugin();
        var bannerShown = (bool) plugin.BannerShown;
        // During the tutorial, back opens nothing, and pause schedules no notification and leaves
        // the banner as it was.
        Assert.Contains("popups: \n", game.Run("back;wait 1;show").Replace("\r", ""));
        game.Run("pause");
        Assert.Equal(0, (int) game.Static("LocalNotification", "Scheduled").Count);
        Assert.Equal(bannerShown, (bool) plugin.BannerShown);
        game.Quit();
    }

    [Fact]
    public void ResumeLeavesTheBannerHiddenForNoAds()
    {
        var game = InterfacePlay.AfterTutorial();
        game.Resources().NoAds = true;
        // With NoAds, resume leaves the banner hidden and nothing stays scheduled.
        game.Run("pause;resume");
        Assert.False((bool) game.Plugin().BannerShown);
        Assert.Equal(0, (int) game.Static("LocalNotification", "Scheduled").Count);
        game.Quit();
    }

    [Fact]
    public void MergesWhileAPopupIsOpenStartTheOfferOnce()
    {
        var game = InterfacePlay.AfterTutorial();
        // Four capsules are opened and settings left open, so both merges happen under a popup;
        // once all popups are closed, exactly one offer timer exists.
        game.Run("tap Capsule 1;wait 2;tap Capsule 1;wait 2;tap Capsule 1;wait 2;tap Capsule 1;wait 2;press GuiController.OpenSettingsPopup;wait 1");
        InterfacePlay.MergeAPair(game);
        InterfacePlay.MergeAPair(game);
        game.Run("press SimplePopup.PressNo;wait 1;press NewCatPopup.PressYes;wait 3");
        Assert.Contains("popups: \n", game.Run("press OfferPurchasePopup.Close;wait 3;show").Replace("\r", ""));
        var timers = (System.Collections.IEnumerable) game.Static("PlayerData", "PlayerTimersDataWrapper").GetAllTimer();
        Assert.Single(timers.Cast<dynamic>(), x => x.GetTypeTimer.ToString() == "OfferPurchaseNoAdsAnd60Diamonds");
        game.Quit();
    }

    [Fact]
    public void OfferTabHidesWhenItsTimerEnds()
    {
        var game = InterfacePlay.AfterTutorial();
        InterfacePlay.MergeAPair(game);
        game.Run("press OfferPurchasePopup.Close;wait 2");
        var timer = game.Static("PlayerData", "PlayerTimersDataWrapper").GetTimer(game.Enum("TypeTimer", "OfferPurchaseNoAdsAnd60Diamonds"));
        var canvasGroup = game.FindAll("OfferPurchaseTab")[0].gameObject.GetComponent(game.Type("UnityEngine.CanvasGroup"));
        Assert.True(canvasGroup.blocksRaycasts);
        // Moving the end one second past the start makes the timer finish on the next wait, and
        // the tab then stops taking clicks.
        timer.TimeEnd = timer.TimeStart + 1;
        game.Run("wait 1");
        Assert.True(timer.IsDone);
        Assert.False(canvasGroup.blocksRaycasts);
        // Its countdown sits in the timer scaled back to 0, out of sight.
        Assert.DoesNotContain("text timerText: 00:", game.Run("wait 1;show"));
        game.Quit();
    }

    // The scenarios as the analytics stand-in heard them pass, in order.
    static string[] PassedInOrder(IsolatedGame game)
    {
        var events = (System.Collections.IEnumerable) game.Static("Amplitude", "Instance").LoggedEvents;
        // Keeps only the tutorial events and reads each one's scenario value, in logged order.
        return events.Cast<dynamic>().Where(x => x.Key == "tutorial").Select(x => (string) x.Value["scenario"]).ToArray();
    }
}
