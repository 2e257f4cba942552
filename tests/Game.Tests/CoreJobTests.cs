/*
 * Drives whole game sessions through text command scripts (tap, press, drag, wait, show, pause,
 * resume) run by IsolatedGame. It then checks the text the show command returns, using the static
 * Screen helpers, and the live game objects that Resources, Progress, Static and Improvement hand
 * back. Each test starts from GameRun.NewSave(), and most first run the Tutorial script, after
 * which one kind-1 creature is on the field. Successive Run calls on one IsolatedGame continue the
 * same session in order. Tests that call Quit and then open a new IsolatedGame on the same save
 * check what that save kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Screen;

// Jobs 2-5, 21 and 26 played through the example's commands, one launch per IsolatedGame.
public class CoreJobTests
{
    // The Merge tutorial: two capsules opened, their kittens merged, the NewCat popups closed.
    public const string Tutorial = IsolatedGame.ReadComics + ";tap Capsule 1;wait 1;press NewCatPopup.Close;wait 1;tap Capsule 1;wait 1;"
        + "drag Cat 1 Cat 2;wait 2;press NewCatPopup.Close;wait 1";

    [Fact]
    public void CapsulesAppearEveryTenSecondsWhileRegionZeroHoldsUnderSixteen()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        var screen = game.Run(Tutorial + ";wait 10;show");
        // The timer line is parsed as whole seconds; a capsule is due within the next ten, so 1 to
        // 10 is accepted.
        var secondsLeft = int.Parse(Line(screen, "text timerText"));
        Assert.InRange(secondsLeft, 1, 10);

        var next = game.Run("wait " + secondsLeft + ";show");
        // Comparing with the dump taken before the wait shows that exactly one capsule was added
        // once the timer ran out, and the timer line then restarts at 9 or 10.
        Assert.Equal(Capsules(screen) + 1, Capsules(next));
        Assert.InRange(int.Parse(Line(next, "text timerText")), 9, 10);

        var full = game.Run("wait 150;show;wait 20;show");
        // The region's cap of 16 counts the tutorial's kind-1 creature along with the capsules, so
        // a full field holds 15 capsules. Indexing Kinds with [1] throws if that creature is
        // missing.
        Assert.Equal(16, Capsules(full) + Kinds(full)[1]);
        Assert.Equal("full", Line(full, "text fullTextImage"));
        // While the region is full the dump has no timerText line, so Line gives null instead of a
        // countdown.
        Assert.Null(Line(full, "text timerText"));
        game.Quit();
    }

    [Fact]
    public void TappingACapsuleHatchesAKindZeroCreatureWhereItWasAndTheSaveKeepsIt()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        var before = game.Run(Tutorial + ";wait 5;show");
        Assert.Equal(new Dictionary<int, int> { { 1, 1 } }, Kinds(before));
        // The test takes FindAll's first capsule as the one that "tap Capsule 1" opens next, and
        // reads its position before the tap removes it.
        dynamic capsule = game.FindAll("Capsule")[0].transform.localPosition;

        var after = game.Run("tap Capsule 1;show");
        Assert.Equal(1, Kinds(after)[0]);
        Assert.Equal(Capsules(before) - 1, Capsules(after));
        // Single fails unless exactly one kind-0 creature exists; it must hatch within 0.01 of the
        // capsule's x and y.
        dynamic cat = game.FindAll("Cat").Single(x => x.GetId == 0).transform.localPosition;
        Assert.True(Math.Abs(cat.x - capsule.x) < 0.01 && Math.Abs(cat.y - capsule.y) < 0.01);
        game.Quit();

        // A fresh launch on the same save must already count the hatched creature before any
        // command runs, and must still show it after 4 seconds.
        var next = new IsolatedGame(save);
        Assert.Equal(1, next.Resources().GetCountCatsById(0));
        Assert.Equal(1, Kinds(next.Run("wait 4;show"))[0]);
        next.Quit();
    }

    [Fact]
    public void MergingTwoOfAKindMakesTheNextKindAndOnlyANewKindOpensTheNewCatPopup()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        var first = game.Run(IsolatedGame.ReadComics + ";tap Capsule 1;wait 1;press NewCatPopup.Close;wait 1;tap Capsule 1;wait 1;drag Cat 1 Cat 2;wait 2;show");
        Assert.Equal(new Dictionary<int, int> { { 1, 1 } }, Kinds(first));
        Assert.Contains("NewCatPopup", Line(first, "popups"));

        // Waiting 12 seconds lets a capsule appear. The kind-0 creature hatched from it is dragged
        // onto the kind-1 one, and since their kinds differ nothing merges: the field holds {0:1,
        // 1:1}.
        var screen = game.Run("press NewCatPopup.Close;wait 12;tap Capsule 1;show");
        screen = game.Run("drag Cat " + Numbers(screen, 0)[0] + " Cat " + Numbers(screen, 1)[0] + ";wait 2;show");
        Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 1, 1 } }, Kinds(screen));

        screen = game.Run("tap Capsule 1;show");
        // Two kind-0 creatures merge into a second kind 1; kind 1 has been seen before, so the
        // popups line stays empty.
        screen = game.Run("drag Cat " + Numbers(screen, 0)[0] + " Cat " + Numbers(screen, 0)[1] + ";wait 2;show");
        Assert.Equal(new Dictionary<int, int> { { 1, 2 } }, Kinds(screen));
        Assert.Equal("", Line(screen, "popups"));
        game.Quit();
    }

    [Fact]
    public void CreaturesPayTheirIncomeEachSecondAndATappedCoinIsCredited()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        var screen = game.Run(Tutorial + ";wait 20;tap Capsule 1;tap Capsule 1;tap Capsule 1;tap Capsule 1;show");
        // The four taps hatch four kind-0 creatures. One pair merges into a second kind 1, and
        // then the two kind-1 creatures merge into a kind 2, whose popup is closed. That leaves
        // {0:2, 2:1}.
        screen = game.Run("drag Cat " + Numbers(screen, 0)[0] + " Cat " + Numbers(screen, 0)[1] + ";wait 2;show");
        screen = game.Run("drag Cat " + Numbers(screen, 1)[0] + " Cat " + Numbers(screen, 1)[1] + ";wait 2;press NewCatPopup.Close;show");
        Assert.Equal(new Dictionary<int, int> { { 0, 2 }, { 2, 1 } }, Kinds(screen));
        var resources = game.Resources();
        // The expected rate of 9 a second is two kind-0 creatures at 1 each plus the kind-2
        // creature at 7. Ten seconds at that rate give 90, and up to 99 is accepted.
        Assert.Equal(2 * 1 + 7, (int) resources.CoinsPerSecond);
        double coins = resources.Coins;
        game.Run("wait 10");
        Assert.InRange(resources.Coins - coins, 90, 99);

        // With the income stopped only the tapped coin pays: the creature's 7 a second, now and then x1.5 to x3.
        resources.CoinsPerSecond = 0;
        coins = resources.Coins;
        game.Run("tap Cat " + Numbers(screen, 2)[0] + ";wait 1");
        Assert.InRange(resources.Coins - coins, 7, 20);
        // This statistics object is read again after later taps without being fetched anew, so the
        // test relies on Static returning the live object.
        var statistics = game.Static("PlayerData", "PlayerStatisticData");
        Assert.Equal(1, statistics.CountGlobalTappedCats);
        Assert.Equal(0, statistics.CountGotX2Effect);
        // Nine more taps make ten in all, and by then exactly one x2 effect must have been
        // recorded.
        game.Run(string.Join(";", Enumerable.Repeat("tap Cat " + Numbers(screen, 2)[0], 9)));
        Assert.Equal(10, statistics.CountGlobalTappedCats);
        Assert.Equal(1, statistics.CountGotX2Effect);
        game.Quit();
    }

    [Fact]
    public void LosingFocusSavesWhatTheNextLaunchLoads()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        // The script changes several things the save holds: a hatched creature, two creature taps,
        // the sound setting and a bought double-coins timer. The Magnet level is then raised
        // directly.
        game.Run(Tutorial + ";wait 5;tap Capsule 1;tap Cat 1;tap Cat 2;press GuiController.OpenSettingsPopup;press SettingsController.ToggleSound;"
            + "press SettingsController.Close;press GuiController.OpenUpgradePopup;press UpgradeShopPopup.BuyDoubleCoins;wait 3");
        game.Improvement("Magnet").AddLevel();
        var before = Saved(game);
        Assert.Contains("timer DoubleCoinsTimer", before);
        game.Quit();

        var next = new IsolatedGame(save);
        // The next launch must load a save whose Saved text is identical, timer start and end
        // included.
        Assert.Equal(before, Saved(next));
        var screen = next.Run("wait 4;show");
        Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 1, 1 } }, Kinds(screen));
        Assert.Equal("", Line(screen, "popups"));
        // The double-coins timer must show under two minutes left, from 01:50 to 01:59.
        Assert.StartsWith("01:5", Line(screen, "text timeText"));
        next.Quit();
    }

    // What the save holds, a line each.
    static string Saved(IsolatedGame game)
    {
        var resources = game.Resources();
        var progress = game.Progress();
        var statistics = game.Static("PlayerData", "PlayerStatisticData");
        var lines = new List<string> { "coins " + resources.Coins + " diamonds " + resources.Diamonds, "sound " + game.Static("PlayerData", "SoundVolume") };
        foreach (var cat in resources.GetCatsInRegion(0)) lines.Add("cat " + cat.Id + " at " + cat.Position.x + "," + cat.Position.y);
        foreach (var capsule in resources.GetCapsulesArray()) lines.Add("capsule " + capsule.Index + " at " + capsule.Position.x + "," + capsule.Position.y);
        lines.Add("magnet level " + game.Improvement("Magnet").Level);
        lines.Add("merge tutorial passed " + progress.IsTypeTutorialScenarioPassed(game.Enum("TypeTutorialScenario", "Merge")));
        lines.Add("taps " + statistics.CountGlobalTappedCats + " comics " + statistics.IsComicsShown);
        var timer = game.Static("PlayerData", "PlayerTimersDataWrapper").GetTimer(game.Enum("TypeTimer", "DoubleCoinsTimer"));
        lines.Add(timer == null ? "no timer" : "timer " + timer.GetTypeTimer + " " + timer.TimeStart + "-" + timer.TimeEnd + " done " + timer.IsDone);
        return string.Join("\n", lines);
    }

    [Fact]
    public void TheTimeServersTimeIsKeptAndTheGameContinuesFromIt()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        // A first session keeps a sync time once focus comes back after the tutorial.
        var screen = game.Run(Tutorial + ";wait 10;pause;resume;wait 2;show");
        // The +1 is the tutorial's kind-1 creature. The field must be below the cap of 16 here, so
        // that the later jump to 16 can only come from the time-server sync.
        Assert.True(Capsules(screen) + 1 < 16);
        // Serve gives a time server 600 seconds ahead, and the using block stops it once the check
        // is done. The pause and resume make the game ask it for the time.
        using (var later = IsolatedGame.Serve(600))
        {
            screen = game.Run("pause;resume;wait 2;show");
            var sync = game.Static("SynchronizedTime", "instance");
            Assert.True(sync.IsTimeSynced);
            // The synced time must be within 10 seconds of now plus the server's 600-second lead.
            Assert.InRange(sync.GetSyncTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 590, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 610);
        }
        // Five minutes away (half the ten) make capsules up to the region's 16 objects.
        Assert.Equal(16, Capsules(screen) + 1);
        game.Quit();
    }
}
