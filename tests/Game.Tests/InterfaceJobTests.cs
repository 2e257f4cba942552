/*
 * Plays the interface jobs through IsolatedGame and asserts on the printed screen and on game
 * state reached by reflection. InterfacePlay holds the shared steps. AfterTutorial plays the
 * comics and the Merge scenario in one launch, saves the later scenarios as passed, quits, and
 * relaunches on the same save, so each test starts from a finished tutorial with two kinds opened.
 * MergeAPair opens capsules until a pair appears and merges it, and each test ends with Quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Plays the interface jobs (wiki, offer, settings, tutorial, back key, pause, ads, share, analytics) as a player would.
public static class InterfacePlay
{
    // The Merge scenario: open both capsules the hand points at, drag one creature onto the other, close the popups.
    public const string MergeTutorial = "tap Capsule 1;wait 2;press NewCatPopup.PressYes;wait 1;tap Capsule 1;wait 2;"
        + "drag Cat 1 Cat 2;wait 2;press NewCatPopup.PressYes;wait 10";

    /// <summary>
    /// Every scenario after Merge, saved as passed by name; a name missing from the enum makes
    /// Enum.Parse throw.
    /// </summary>
    public static readonly string[] LaterScenarios = { "BuyCat", "BuyImprovement", "UsingMagnet", "TravelBetweenRegion", "RateUs" };

    // A launch after the tutorial: Merge played, the later scenarios saved as passed, then the next start.
    public static IsolatedGame AfterTutorial(double timeOffset = 0)
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        game.Run(IsolatedGame.ReadComics + ";" + MergeTutorial);
        foreach (var name in LaterScenarios)
        {
            game.Progress().SetTypeTutorialScenarioAsPass(game.Enum("TypeTutorialScenario", name));
        }
        // The first launch only records progress, and its Quit stops its time server before the
        // second launch on the same save starts another with timeOffset applied.
        game.Quit();
        game = new IsolatedGame(save, timeOffset);
        game.Run("wait 3");
        return game;
    }

    public static List<string> AmplitudeEvents(IsolatedGame game)
    {
        // Each logged event is a pair whose Key is the event name; only the names are kept, in the
        // order logged.
        var events = (System.Collections.IEnumerable) game.Static("Amplitude", "Instance").LoggedEvents;
        return events.Cast<dynamic>().Select(x => (string) x.Key).ToList();
    }

    // Opens capsules until two creatures are of one kind, and drags one onto the other.
    public static void MergeAPair(IsolatedGame game)
    {
        // Up to six rounds: read the kinds in screen order, take the first kind listed twice and
        // drag its first creature onto its next one; otherwise open a capsule and look again. With
        // kinds [2, 1, 2] first is 0 and second is 2, so the command is drag Cat 1 Cat 3, the
        // numbers being one-based.
        for (var attempt = 0; attempt < 6; attempt++)
        {
            var order = Screen.Cats(game.Run("show"));
            var first = order.FindIndex(x => order.Count(y => y == x) > 1);
            if (first >= 0)
            {
                var second = order.FindIndex(first + 1, x => x == order[first]);
                game.Run("drag Cat " + (first + 1) + " Cat " + (second + 1) + ";wait 2");
                return;
            }
            game.Run("tap Capsule 1;wait 2");
        }
        throw new InvalidOperationException("no pair to merge");
    }
}

public class InterfaceJobTests
{
    [Fact]
    public void WikiListsEveryKindAndDetailsTheOpenedOnes()
    {
        var game = InterfacePlay.AfterTutorial();
        var list = game.Run("press GuiController.OpenWikiPopup;wait 1;show");
        // After the tutorial two of the 25 kinds are opened, all 25 have buttons, and the game
        // reports kinds not yet viewed.
        Assert.Contains("text openText: open 2/25", list);
        Assert.Equal(25, game.FindAll("WikiCatButtonScript").Length);
        Assert.True(game.Progress().AreThereAnyNotShowedTypeCatInWiki());

        var detail = game.Run("tap WikiCatButtonScript 2;wait 1;show");
        Assert.Contains("popups: WikiDetailPopup", detail);
        Assert.Contains("text nameText: Tabby", detail);
        Assert.Contains("text cpsText: 3", detail);
        Assert.Contains("text metersText: 0.4 m", detail);
        // The third kind is not opened, so its name, description and size show as question marks.
        var locked = game.Run("press WikiDetailPopup.NextCat;wait 1;show");
        Assert.Contains("text nameText: ???", locked);
        Assert.Contains("text descriptionText: ???", locked);
        Assert.Contains("text metersText: ?", locked);
        // Stepping back twice reaches the first kind; once both opened kinds have been shown, none
        // is left unviewed.
        var first = game.Run("press WikiDetailPopup.PrevCat;press WikiDetailPopup.PrevCat;wait 1;show");
        Assert.Contains("text nameText: Kitten", first);
        Assert.False(game.Progress().AreThereAnyNotShowedTypeCatInWiki());
        Assert.Contains("popups: WikiPopup", game.Run("press WikiDetailPopup.PressNo;wait 1;show"));
        game.Quit();
    }

    [Fact]
    public void OfferOpensAfterAMergeCountsDownInItsTabAndEndsWithNoAds()
    {
        var game = InterfacePlay.AfterTutorial();
        // The first merge opens the offer, and its timer stays paused while the popup is open.
        InterfacePlay.MergeAPair(game);
        Assert.Contains("popups: OfferPurchasePopup", game.Run("show"));
        var timer = game.Static("PlayerData", "PlayerTimersDataWrapper").GetTimer(game.Enum("TypeTimer", "OfferPurchaseNoAdsAnd60Diamonds"));
        Assert.True(timer.IsPause);

        // Closing the popup starts the countdown, shown in the tab as just under 24 hours; the
        // tab's ches is at scale 1 and the tab takes clicks.
        var tabShown = game.Run("press OfferPurchasePopup.Close;wait 2;show");
        Assert.Contains("text timerText: 23:59:", tabShown);
        var tab = game.FindAll("OfferPurchaseTab")[0];
        Assert.Equal(1f, (float) game.Field(tab, "ches").localScale.x);
        var canvasGroup = tab.gameObject.GetComponent(game.Type("UnityEngine.CanvasGroup"));
        Assert.True(canvasGroup.blocksRaycasts);

        game.Run("press MainGameWindow.TryOpenOfferPopup;wait 2");
        // Approve lets the next store purchase succeed, so TryBuy buys the offer: it grants NoAds,
        // ends the timer, and the tab stops taking clicks.
        game.Approve();
        game.Run("press StoreElem.TryBuy;wait 2");
        Assert.True(game.Resources().NoAds);
        Assert.False(canvasGroup.blocksRaycasts);
        Assert.True(timer.IsDone);
        game.Quit();
    }

    [Fact]
    public void SettingsToggleSoundAndMusicAndTheRecommendedGraphicsApply()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        game.Run(IsolatedGame.ReadComics);
        // On a first launch the recommended graphics are applied: hard shadows only, drawn out to
        // 20 units.
        Assert.Equal("HardOnly", game.Static("UnityEngine.QualitySettings", "shadows").ToString());
        Assert.Equal(20f, (float) game.Static("UnityEngine.QualitySettings", "shadowDistance"));

        var open = game.Run("press GuiController.OpenSettingsPopup;wait 1;show");
        Assert.Contains("text SoundState: ON", open);
        Assert.Contains("text MusicState: ON", open);
        // Switching off sets both volumes to 0; switching back on restores sound to 1 and music to
        // 0.3.
        var off = game.Run("press SettingsController.ToggleSound;press SettingsController.ToggleMusic;show");
        Assert.Contains("text SoundState: OFF", off);
        Assert.Contains("text MusicState: OFF", off);
        Assert.Equal(0f, (float) game.Static("PlayerData", "SoundVolume"));
        Assert.Equal(0f, (float) game.Static("PlayerData", "MusicVolume"));
        var on = game.Run("press SettingsController.ToggleSound;press SettingsController.ToggleMusic;show");
        Assert.Contains("text SoundState: ON", on);
        Assert.Equal(1f, (float) game.Static("PlayerData", "SoundVolume"));
        Assert.Equal(0.3f, (float) game.Static("PlayerData", "MusicVolume"));
        game.Run("press SettingsController.MoreGames");
        Assert.Equal("market://search?q=pub:Selrarel", (string) game.Static("UnityEngine.Application", "LastOpenedUrl"));
        game.Quit();
    }

    [Fact]
    public void TutorialScenariosStartAtTheirKindCountsAndStayPassed()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        // Opens the two capsules the Merge scenario needs. The hand then shows and moves within
        // half a second, and hides once the merge is done.
        game.Run(IsolatedGame.ReadComics + ";tap Capsule 1;wait 2;press NewCatPopup.PressYes;wait 1;tap Capsule 1;wait 2");
        var hand = game.FindAll("TutorialHand")[0];
        var handStart = hand.transform.position;
        game.Run("wait 0.5");
        Assert.True(hand.gameObject.activeInHierarchy);
        Assert.NotEqual(handStart, hand.transform.position);
        game.Run("drag Cat 1 Cat 2;wait 2;press NewCatPopup.PressYes;wait 2");
        Assert.False(hand.gameObject.activeInHierarchy);

        var progress = game.Progress();
        var resources = game.Resources();
        var shops = game.Static("GuiController", "Instance").MainGameWindow.GetShopsButtons;
        Func<string, bool> passed = name => progress.IsTypeTutorialScenarioPassed(game.Enum("TypeTutorialScenario", name));
        // Opens region 0 kinds until the count is reached, opens and closes the settings popup,
        // and returns the coins gained meanwhile. Reaching 3 gains at most 50, while reaching 4
        // and 5 each pass a scenario that pays 2000 and 3000, with 50 coins of slack.
        Func<int, double> openKindsTo = count =>
        {
            while (progress.GetCountOpenedCats() < count)
            {
                progress.AddNewCatInRegion(0);
            }
            double before = resources.Coins;
            game.Run("press GuiController.OpenSettingsPopup;wait 1;press SimplePopup.PressNo;wait 1");
            return resources.Coins - before;
        };
        Assert.True(passed("Merge"));
        Assert.InRange(openKindsTo(3), 0, 50);
        Assert.False(passed("BuyCat"));
        Assert.InRange(openKindsTo(4), 2000, 2050);
        Assert.True(passed("BuyCat"));
        Assert.True(game.Field(shops, "catShopButton").gameObject.activeSelf);
        Assert.False(game.Field(shops, "upgradeButton").gameObject.activeSelf);
        Assert.InRange(openKindsTo(5), 3000, 3050);
        Assert.True(passed("BuyImprovement"));
        Assert.True(game.Field(shops, "upgradeButton").gameObject.activeSelf);
        // Seven kinds pass UsingMagnet and TravelBetweenRegion. RateUs waits for a kind opened in
        // region 1 and then shows its popup after the next popup cycle; PressYes opens the game's
        // store page and finishes the tutorial.
        openKindsTo(7);
        Assert.True(passed("UsingMagnet") && passed("TravelBetweenRegion"));
        Assert.False(passed("RateUs"));
        progress.AddNewCatInRegion(1);
        Assert.Contains("SimplePopup (RateUsPopup)", game.Run("press GuiController.OpenSettingsPopup;wait 1;press SimplePopup.PressNo;wait 1;show"));
        game.Run("press SimplePopup.PressYes;wait 1");
        Assert.Equal("market://details?id=com.selrarel.evolution", (string) game.Static("UnityEngine.Application", "LastOpenedUrl"));
        Assert.True(game.Static("TutorialController", "Instance").IsTutorialPass());
        game.Quit();

        // A relaunch on the same save shows no popup and still counts the tutorial as passed, so
        // the pass was saved.
        game = new IsolatedGame(save);
        Assert.Contains("popups: \n", game.Run("wait 3;show").Replace("\r", ""));
        Assert.True(game.Static("TutorialController", "Instance").IsTutorialPass());
        game.Quit();
    }

    [Fact]
    public void BackKeyOpensQuitOnlyWithNoPopupAndYesQuits()
    {
        var game = InterfacePlay.AfterTutorial();
        // Back with no popup opens the quit popup. Pressed again, it leaves that popup as the only
        // one, and over settings it opens no quit popup.
        Assert.Contains("popups: SimplePopup (QuitPopup)\n", game.Run("back;wait 1;show").Replace("\r", ""));
        Assert.Contains("popups: SimplePopup (QuitPopup)\n", game.Run("back;wait 1;show").Replace("\r", ""));
        game.Run("press SimplePopup.PressNo;wait 1;press GuiController.OpenSettingsPopup;wait 1");
        Assert.Contains("popups: SimplePopup (SettingsPopup)\n", game.Run("back;wait 1;show").Replace("\r", ""));
        game.Run("press SimplePopup.PressNo;wait 1;back;wait 1");
        Assert.Contains("bye", game.Run("press SimplePopup.PressYes"));
        Assert.True((bool) game.Static("UnityEngine.EngineLoop", "IsQuitting"));
        game.Quit();
    }

    [Theory]
    [InlineData(0, 7200)]
    [InlineData(3, 12600)]
    public void PauseSchedulesTheComebackNotificationAndResumeCancelsIt(int autoCollectLevel, long delaySeconds)
    {
        var game = InterfacePlay.AfterTutorial();
        // Level 0 of AutoCollectCoins delays the single notification by 7200 seconds and level 3
        // by 12600. Pause also hides the banner, and resume cancels the notification and shows the
        // banner again.
        game.Improvement("AutoCollectCoins").HardSetLevel(autoCollectLevel);
        var plugin = game.Plugin();
        var scheduled = game.Static("LocalNotification", "Scheduled");
        game.Run("pause");
        Assert.Equal(1, (int) scheduled.Count);
        Assert.Equal(delaySeconds, (long) scheduled[0].DelaySeconds);
        Assert.False((bool) plugin.BannerShown);
        game.Run("resume");
        Assert.Equal(0, (int) scheduled.Count);
        Assert.True((bool) plugin.BannerShown);
        game.Quit();
    }

    [Theory]
    [InlineData("press GuiController.OpenCatsShopPopup", "CatShopPopup", 0)]
    [InlineData("press GuiController.OpenUpgradePopup", "UpgradeShopPopup", 0)]
    [InlineData("press GuiController.OpenWikiPopup", "WikiPopup", 1)]
    public void InterstitialShowsBeforeAShopOrTheWikiAtMostOncePer120Seconds(string open, string popup, int shownOnFirstOpening)
    {
        var game = InterfacePlay.AfterTutorial();
        var plugin = game.Plugin();
        var openAndClose = open + ";wait 1;press " + popup + ".Close;wait 1";
        // The first wait passes the 120 second cooldown. A shop shows nothing on that opening and
        // one ad on one of the next two, while the wiki shows it on that opening and none on the
        // next two. Either way it is one ad per cooldown, and another 121 seconds allow exactly
        // one more.
        game.Run("wait 121;" + openAndClose);
        Assert.Equal(shownOnFirstOpening, (int) plugin.InterstitialsShown);
        game.Run(openAndClose + ";" + openAndClose);
        Assert.Equal(1, (int) plugin.InterstitialsShown);
        game.Run("wait 121;" + openAndClose);
        Assert.Equal(2, (int) plugin.InterstitialsShown);
        game.Quit();
    }

    [Fact]
    public void ShareBuildsTheIntentAndAttachesASavedScreenshot()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        // A text-only share builds a SEND intent of type text/plain with the text as an extra and
        // starts it, attaching no stream.
        game.Run(IsolatedGame.ReadComics + ";press ShareController.Share Look at my cats;wait 1");
        Func<List<string>> calls = () => ((System.Collections.IEnumerable) game.Static("UnityEngine.AndroidJavaObject", "Calls"))
            .Cast<object>().Select(x => x.ToString()).ToList();
        Assert.Contains("android.content.Intent.setAction(android.intent.action.SEND)", calls());
        Assert.Contains("android.content.Intent.setType(text/plain)", calls());
        Assert.Contains("android.content.Intent.putExtra(android.intent.extra.TEXT, Look at my cats)", calls());
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", calls());
        Assert.DoesNotContain(calls(), x => x.Contains("extra.STREAM"));

        var share = game.FindAll("Dordevel.ShareController")[0];
        share.ShareWithTexture("My cats", (dynamic) Activator.CreateInstance(game.Type("UnityEngine.Texture2D")));
        game.Run("wait 1");
        var screenshot = Assert.Single(Directory.GetFiles(save, "s_*.png"));
        Assert.Contains("java.io.File.<init>(" + screenshot + ")", calls().Select(x => x.Replace("//", "/")));
        Assert.Contains("android.content.Intent.setType(image/*)", calls());
        Assert.Contains("android.content.Intent.putExtra(android.intent.extra.STREAM, android.net.Uri.fromFile())", calls());
        game.Quit();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnalyticsEventsReachTheStandInOnlyWhileAllowed(bool allowed)
    {
        var save = GameRun.NewSave();
        if (!allowed)
        {
            // Writes PlayerPrefs.json before the launch so the game starts with its analytics
            // permission key at 0.
            File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), "{\"ints\":{\"" + Constants.AmplitudePossibilitySendIdSaveKey + "\":0}}");
        }
        var game = new IsolatedGame(save);
        game.Run(IsolatedGame.ReadComics + ";" + InterfacePlay.MergeTutorial + ";press GuiController.OpenWikiPopup;wait 1");
        var events = InterfacePlay.AmplitudeEvents(game);
        if (allowed)
        {
            // When allowed, the log holds at least these four events, possibly with others; when
            // forbidden, it holds none.
            Assert.Subset(new HashSet<string>(events), new HashSet<string> { "session_start", "cat_open", "tutorial", "open_wiki_popup" });
        }
        else
        {
            Assert.Empty(events);
        }
        game.Quit();
    }
}
