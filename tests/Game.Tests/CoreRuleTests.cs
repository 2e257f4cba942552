/*
 * Checks the core rules by launching the game in this process, typing commands such as wait, tap,
 * drag, press and show, and asserting on the printed screen and on PlayerData read by reflection.
 * Most tests start from Veteran, which fills a fresh save, runs an optional seed and lets four
 * seconds pass. They end with Quit, which also stops the launch's time server. The save-upgrade
 * test needs no launch, and the time-sync test repoints the game's time server address while it
 * runs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static CoreJobTests;
using static Screen;

// The rules under the capsule, merge, tap, save and time-sync jobs.
public class CoreRuleTests
{
    // A later launch of a player past the comics and the tutorial, with the first kinds opened and these creatures
    // (kind, count) in the save; it is in the Game scene, in region 0.
    static IsolatedGame Veteran(int openedKinds, Action<IsolatedGame> seed, params int[] creatures)
    {
        var game = new IsolatedGame(GameRun.NewSave());
        game.Static("PlayerData", "PlayerStatisticData").IsComicsShown = true;
        game.PassTutorialScenarios();
        var progress = game.Progress();
        // Opens kinds 0 up to openedKinds - 1, each in the region the catalog gives it, so
        // Veteran(7, ...) opens kinds 0 to 6.
        for (var kind = 0; kind < openedKinds; kind++)
        {
            progress.AddNewCatInRegion(Region(game, kind));
        }
        // The creature list is read in pairs, kind then count: (0, 3, 6, 4) adds three of kind 0
        // and four of kind 6, each placed in its kind's region.
        for (var i = 0; i < creatures.Length; i += 2)
        {
            for (var n = 0; n < creatures[i + 1]; n++)
            {
                game.AddCat(creatures[i], Region(game, creatures[i]));
            }
        }
        // The seed runs after the save is filled and before any game time passes, so whatever it
        // sets is in force from the first frame.
        seed?.Invoke(game);
        game.Run("wait 4");
        return game;
    }

    static int Region(IsolatedGame game, int kind)
    {
        return ((dynamic) game.Type("CatsAndUniversesDB").GetMethod("GetCatInfo").Invoke(null, new object[] { 0, kind })).IdRegion;
    }

    static string Drag(string screen, int kind)
    {
        // Drags the first listed creature of the kind onto the second, so the screen must show at
        // least two of it; the trailing show makes the result usable as the next screen.
        return "drag Cat " + Numbers(screen, kind)[0] + " Cat " + Numbers(screen, kind)[1] + ";wait 2;show";
    }

    [Fact]
    public void UpdateSaveRaisesTheVersionOneStepPerCallAndVersionOneGetsTimers()
    {
        var data = new SaveData { TimersData = null };
        var version = typeof(SaveData).GetField("version", BindingFlags.Instance | BindingFlags.NonPublic);
        version.SetValue(data, 0);

        data.UpdateSave();
        // The first call only raises the version. Timers appear on the step into version 2, and a
        // third call at the latest version changes neither the number nor the timer object.
        Assert.Equal(1, version.GetValue(data));
        Assert.Null(data.TimersData);
        data.UpdateSave();
        Assert.Equal(2, version.GetValue(data));
        var timers = data.TimersData;
        Assert.NotNull(timers);
        data.UpdateSave();
        Assert.Equal(2, version.GetValue(data));
        Assert.Same(timers, data.TimersData);
    }

    [Fact]
    public void CapsulesStopAtSixteenObjectsCountingRegionZeroCreaturesOnly()
    {
        var game = Veteran(7, null, 0, 3, 6, 4);
        var screen = game.Run("wait 200;show");
        // After 200 seconds the capsules stop at 13, which with the three region-0 creatures makes
        // 16; the four kind 6 creatures sit in region 1 and are not counted.
        Assert.Equal(13, Capsules(screen));
        Assert.Equal("full", Line(screen, "text fullTextImage"));
        Assert.Equal(4, game.Resources().GetCountCatsByRegion(1));
        game.Quit();
    }

    [Fact]
    public void WithTheStartCatLevelUpgradeACapsuleHatchesItsKind()
    {
        var game = Veteran(3, g =>
        {
            var upgrade = g.Improvement("StartCatLevel");
            upgrade.IsBoughtForUsing = true;
            upgrade.HardSetLevel(2);
        });
        Assert.Equal(new System.Collections.Generic.Dictionary<int, int> { { 2, 1 } }, Kinds(game.Run("wait 10;tap Capsule 1;show")));
        game.Quit();
    }

    [Theory]
    [InlineData(15, false)]
    [InlineData(16, true)]
    public void AMergeIntoARegionHoldingSixteenOpensNoRoom(int inRegionOne, bool noRoom)
    {
        // Two of kind 5 and inRegionOne of kind 6, whose region is 1. With 16 already there the
        // merge is refused with NoRoomPopup and both kind 5 creatures stay; with 15 it goes
        // through and none are left.
        var game = Veteran(7, null, 5, 2, 6, inRegionOne);
        var screen = game.Run("show");
        screen = game.Run(Drag(screen, 5) + ";wait 2;show");
        Assert.Equal(noRoom, Line(screen, "popups").Contains("NoRoomPopup"));
        Assert.Equal(noRoom ? 2 : 0, game.Resources().GetCountCatsById(5));
        game.Quit();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void MergingIntoTheLastKindKeepsOneAndCountsItOpenedInRegionFour(int owned)
    {
        var game = Veteran(24 + owned, null, 23, 2, 24, owned);
        var screen = game.Run("press MainGameWindow.TryChangeRegion 3;wait 2;show");
        Assert.Equal(2, Kinds(screen)[23]);
        game.Run(Drag(screen, 23) + ";press NewCatPopup.Close;wait 2");
        // Whether or not one was owned, the merge leaves exactly one of kind 24, and region 4's
        // opened count reads 1 with none owned and 2 with one.
        Assert.Equal(1, game.Resources().GetCountCatsById(24));
        Assert.Equal(1 + owned, game.Progress().GetCountOpenedCatsInRegion(4));
        game.Quit();
    }

    [Fact]
    public void MergesCountTowardTheMergeScalePrizeOfOneDiamondAtThirty()
    {
        var game = Veteran(3, g =>
        {
            g.Improvement("MergeScale").IsBoughtForUsing = true;
            g.Progress().MergeCount = 28;
        }, 1, 4);
        var progress = game.Progress();
        var screen = game.Run(Drag(game.Run("show"), 1) + ";wait 2");
        Assert.Equal(29, progress.MergeCount);
        Assert.Equal(0UL, game.Resources().Diamonds);
        game.Run(Drag(screen, 1) + ";wait 3");
        // The thirtieth merge pays one diamond and restarts the count at 0.
        Assert.Equal(0, progress.MergeCount);
        Assert.Equal(1UL, game.Resources().Diamonds);
        game.Quit();
    }

    static bool X2(IsolatedGame game)
    {
        return game.Field(game.FindAll("Cat")[0], "catMoneyGeneratorLogic").IsX2Effect;
    }

    [Fact]
    public void EveryTenthTapInAStreakStartsAFiveSecondX2Effect()
    {
        var game = Veteran(3, null, 2, 1);
        var statistics = game.Static("PlayerData", "PlayerStatisticData");
        var tap = "tap Cat 1";
        // Nine taps start nothing and the tenth starts the effect. Ten more while it runs start no
        // second one, and it is off three seconds later; ten taps after that start the second. All
        // 30 taps are counted, those during the effect included.
        game.Run(string.Join(";", Enumerable.Repeat(tap, 9)));
        Assert.Equal(0, statistics.CountGotX2Effect);
        Assert.False(X2(game));
        game.Run(tap);
        Assert.Equal(1, statistics.CountGotX2Effect);
        Assert.True(X2(game));
        game.Run(string.Join(";", Enumerable.Repeat(tap, 10)));
        Assert.Equal(1, statistics.CountGotX2Effect);
        game.Run("wait 3");
        Assert.False(X2(game));
        game.Run(string.Join(";", Enumerable.Repeat(tap, 10)));
        Assert.Equal(2, statistics.CountGotX2Effect);
        Assert.Equal(30, statistics.CountGlobalTappedCats);
        game.Quit();
    }

    [Fact]
    public void WithNoTimeServerTheGameAsksAgainEachSecondUntilOneAnswers()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        game.Run(Tutorial + ";wait 10;pause;resume;wait 2");
        var busy = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        busy.Start();
        Environment.SetEnvironmentVariable("TIME_SERVER_URL", "http://" + busy.LocalEndpoint);
        var asked = 0;
        // Answers each connection with a 200 reply whose body is busy, counting it; Stop makes
        // AcceptTcpClient throw, which ends the loop through the empty catch.
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    using (var client = busy.AcceptTcpClient())
                    {
                        Interlocked.Increment(ref asked);
                        var stream = client.GetStream();
                        new System.IO.StreamReader(stream).ReadLine();
                        var reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 4\r\nConnection: close\r\n\r\nbusy");
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception)
            {
            }
        });
        // Pause and resume make the game ask again, three to five times in three seconds. It gets
        // no usable time, and the field stays short of sixteen.
        var screen = game.Run("pause;resume;wait 3;show");
        busy.Stop();
        var sync = game.Static("SynchronizedTime", "instance");
        Assert.False(sync.IsTimeSynced);
        Assert.InRange(asked, 3, 5);
        Assert.True(Capsules(screen) + 1 < 16);
        // Serve starts a time server 600 seconds ahead and points the game at it; within two
        // seconds the game is synced and capsules plus one reach sixteen.
        using (IsolatedGame.Serve(600))
        {
            screen = game.Run("wait 2;show");
        }
        Assert.True(sync.IsTimeSynced);
        Assert.Equal(16, Capsules(screen) + 1);
        game.Quit();
    }
}
