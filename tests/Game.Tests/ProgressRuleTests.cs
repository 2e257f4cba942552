/*
 * Checks the arithmetic of earnings between launches, the restart and region-change conditions,
 * and TimerObject progress, pause and time-left. ComeBack arranges a first launch through
 * Progress.Start, records its capsules and coins, quits, then starts the same save again with a
 * clock offset in seconds. Expected numbers come from the one kind-3 creature's 18 coins a second.
 * Ranges absorb the seconds of income around each action. The final tests build TimerObjects with
 * chosen absolute times instead of the game clock.
 */
using System;
using Xunit;

// The rules under the offline earnings, the restart, the regions and the timers.
public class ProgressRuleTests
{
    // A first launch with one kind-3 creature (18 coins a second), then the next launch offset seconds later.
    static IsolatedGame ComeBack(double offset, Action<IsolatedGame> arrange, out int capsulesLeft, out double coinsLeft)
    {
        var save = GameRun.NewSave();
        var first = Progress.Start(save, g =>
        {
            Progress.OpenKinds(g, 0, 4);
            g.AddCat(3, 0);
            arrange?.Invoke(g);
        });
        // Read before Quit so callers can measure what the comeback adds.
        capsulesLeft = (int) first.Resources().GetCountCapsules;
        coinsLeft = (double) first.Resources().Coins;
        first.Quit();
        // A negative offset starts the second launch with the clock set back.
        return new IsolatedGame(save, offset);
    }

    [Theory]
    [InlineData(250, 12)]
    [InlineData(3600, 180)]
    public void OfflineCapsulesAreHalfTheAbsenceOverTheIntervalUpToSixteenObjects(double offset, int offline)
    {
        // Capsules come from half the absence over a 10 s interval, rounded down: 250 s gives 125
        // / 10 = 12, and 3600 s gives 180. The cap of 15 plus the kind-3 creature makes the
        // sixteen objects.
        var game = ComeBack(offset, null, out var capsulesLeft, out _);
        var screen = game.Run("wait 3;show");
        // One more capsule comes at the first tick, while there is room.
        Assert.Equal(Math.Min(capsulesLeft + offline + 1, 15), (int) Screen.Number(screen, "capsules"));
        game.Quit();
    }

    [Theory]
    [InlineData("PressNo", 1)]
    [InlineData("TakeX2Coins", 2)]
    public void OfflineCoinsStopAtTwoHoursAndAHalfHourALevelAndAreTakenOrDoubledForAnAd(string press, int factor)
    {
        // Auto-collect level 2 caps paid time at 7200 + 2 × 1800 = 10800 s. Half the 30000 s
        // absence is 15000 s, which is above the cap, so the offer is 10800 × 18 = 194,400.
        var game = ComeBack(30000, g => Progress.BuyAutoCollect(g, 2), out _, out _);
        var screen = game.Run("wait 3;show");
        Assert.Equal("194,400", Screen.Last(screen, "coinText"));
        var before = Screen.Number(screen, "coins");
        var taken = game.Run("press StartCollectPopup." + press + ";wait 1;show");
        // TakeX2Coins pays double. The 18 × 3 margin covers income during the waits.
        Assert.InRange(Screen.Number(taken, "coins") - before, 194400 * factor, 194400 * factor + 18 * 3);
        game.Quit();
    }

    [Theory]
    [InlineData(600, 300, 0)]
    [InlineData(20000, 7200, 1800)]
    public void OfflineSecondsUnderTheDoubleCoinsTimerPayTwice(double offset, int doubled, int normal)
    {
        var game = ComeBack(offset, g =>
        {
            Progress.BuyAutoCollect(g, 1);
            // A 7200 s double-coins timer is running when the first launch quits.
            Progress.Timer(g, "CreateTimer", g.Enum("TypeTimer", "DoubleCoinsTimer"), 7200.0, new object[0]);
        }, out _, out _);
        var offered = Screen.Number(game.Run("wait 3;show"), "coinText");
        // A 600 s absence pays 300 s, all doubled: 18 × 600 = 10,800. A 20000 s absence hits the
        // 9000 s cap, with 7200 s doubled and 1800 s normal: 18 × 16,200 = 291,600. The margin is
        // ±10 s of income.
        Assert.InRange(offered, 18 * (2 * doubled + normal) - 18 * 10, 18 * (2 * doubled + normal) + 18 * 10);
        var after = game.Run("press StartCollectPopup.PressNo;wait 3;show");
        // If the whole timer passed offline, its time text is gone and the continue offer opens;
        // otherwise it keeps counting.
        Assert.Equal(doubled < 7200, after.Contains("timeText"));
        Assert.Equal(doubled == 7200, after.Contains("(OfferContinueX2Popup)"));
        game.Quit();
    }

    [Fact]
    public void OfflineCoinsUnderAMinuteAreAddedAtOnce()
    {
        var game = ComeBack(60, g => Progress.BuyAutoCollect(g, 1), out _, out var before);
        var screen = game.Run("wait 3;show");
        Assert.DoesNotContain("StartCollect", screen);
        // Half of 60 s is 30 s, about 540 coins, added without the collect popup.
        Assert.InRange(Screen.Number(screen, "coins") - before, 18 * 25, 18 * 40);
        game.Quit();
    }

    // The second comeback, 40 s after the first launch back, pays only for those 40 s.
    [Fact]
    public void TwoComebacksInARowPayEachAbsenceOnce()
    {
        var save = GameRun.NewSave();
        Progress.Start(save, g =>
        {
            Progress.OpenKinds(g, 0, 4);
            g.AddCat(3, 0);
            Progress.BuyAutoCollect(g, 2);
        }).Quit();
        var game = new IsolatedGame(save, 30000);
        Assert.Equal("194,400", Screen.Last(game.Run("wait 3;show"), "coinText"));
        game.Run("press StartCollectPopup.PressNo;wait 1");
        var before = (double) game.Resources().Coins;
        // Moves the clock 40 s past the end of this session: the first offset plus Time.time
        // played here, plus 40.
        var offset = 30000 + (double) game.Static("UnityEngine.Time", "time") + 40;
        game.Quit();
        game = new IsolatedGame(save, offset);
        var screen = game.Run("wait 3;show");
        Assert.DoesNotContain("StartCollect", screen);
        // Half of 40 s is 20 s, about 360 coins, not another 194,400.
        Assert.InRange(Screen.Number(screen, "coins") - before, 18 * 15, 18 * 30);
        game.Quit();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AClockThatWentBackOpensTheFailPopupForAutoCollectors(bool autoCollect)
    {
        var game = ComeBack(-600, g => { if (autoCollect) Progress.BuyAutoCollect(g, 1); }, out _, out _);
        var screen = game.Run("wait 3;show");
        // The fail popup opens only for auto-collectors. The collect popup never opens on a clock
        // that went back.
        Assert.Equal(autoCollect, Screen.Last(screen, "popups").Contains("(StartCollectFailPopup)"));
        Assert.DoesNotContain("StartCollectPopup", screen);
        game.Quit();
    }

    [Theory]
    [InlineData(3, "(FailRestartGamePopup)")]
    [InlineData(4, "(SuccessRestartGamePopup)")]
    public void RestartNeedsFourKindsOfRegionFour(int kinds, string popup)
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            for (var region = 0; region < 4; region++) Progress.OpenKinds(g, region, 6);
            Progress.OpenKinds(g, 4, kinds);
        });
        var screen = game.Run("press MainGameWindow.TryChangeRegion 4;wait 2;press MainGameWindow.TryRestartGame;wait 1;show");
        Assert.EndsWith(popup, Screen.Last(screen, "popups"));
        game.Quit();
    }

    [Theory]
    [InlineData(-1, "SimplePopup (LockRegionPopup)")]
    [InlineData(0, "")]
    public void ALockedRegionOpensLockRegionAndTheCurrentOneDoesNothing(int region, string popups)
    {
        // Only a kind in region 1 is opened. Region -1 brings the lock popup, and region 0, the
        // current one, brings nothing. The region stays 0 and no change is counted.
        var game = Progress.Start(GameRun.NewSave(), g => Progress.OpenKinds(g, 1, 1));
        var screen = game.Run("press MainGameWindow.TryChangeRegion " + region + ";wait 2;show");
        Assert.Equal(popups, Screen.Last(screen, "popups"));
        Assert.Equal("0", Screen.Last(screen, "region"));
        Assert.Equal(0, (int) game.Static("PlayerData", "PlayerStatisticData").CountChangeRegions);
        game.Quit();
    }

    [Fact]
    public void TimerProgressRunsFromStartToEndAndCanBeSet()
    {
        var timer = new TimerObject();
        timer.Initialize(TypeTimer.DoubleCoinsTimer, 100, 200, null);
        // Start 100 and end 200: at 150, progress is 50 / 100 = 0.5. At 250 it stops at 1.
        Assert.Equal(0.5f, timer.GetProgress(150));
        Assert.Equal(1f, timer.GetProgress(250));
        timer.SetCurrentProgress(0.25f, 300);
        // Setting progress 0.25 at time 300 keeps the 100 s length: start 300 − 25 = 275, end 375.
        Assert.Equal(275, timer.TimeStart);
        Assert.Equal(375, timer.TimeEnd);
    }

    [Fact]
    public void APausedTimerStandsStillAndResumingShiftsItsEnd()
    {
        var timer = new TimerObject();
        timer.Initialize(TypeTimer.DoubleCoinsTimer, 100, 200, null);
        timer.SetPause(true, 120);
        // Paused at 120, progress stays (120 − 100) / 100 = 0.2 even at 180.
        Assert.Equal(0.2f, timer.GetProgress(180), 4);
        timer.SetPause(false, 150);
        Assert.Equal(130, timer.TimeStart);
        // Resuming at 150 shifts start and end by the 30 s paused, giving 130 and 230, so progress
        // at 150 is again 0.2.
        Assert.Equal(230, timer.TimeEnd);
        Assert.Equal(0.2f, timer.GetProgress(150), 4);
    }

    [Fact]
    public void ATimerAheadOfTheClockMovesBackWithItsLengthKept()
    {
        var game = Progress.Start(GameRun.NewSave());
        dynamic timer = Progress.Timer(game, "CreateTimer", game.Enum("TypeTimer", "DoubleCoinsTimer"), 600.0, new object[0]);
        // The clock went back 1000 s since the timer started.
        timer.TimeStart += 1000;
        timer.TimeEnd += 1000;
        game.Run("wait 1");
        var now = (double) Progress.Timer(game, "GetCurrentTime");
        Assert.False((bool) timer.IsDone);
        Assert.Equal(600, (double) (timer.TimeEnd - timer.TimeStart), 3);
        // After one tick the timer is not done, keeps its 600 s length, and starts no later than
        // now.
        Assert.InRange((double) timer.TimeStart, now - 2, now);
        game.Quit();
    }

    [Theory]
    [InlineData(false, 13)]
    [InlineData(true, 20)]
    public void TimeLeftIsRoundedUpAndFrozenWhilePaused(bool paused, int seconds)
    {
        var game = new IsolatedGame(GameRun.NewSave());
        game.Run("wait 1");
        dynamic timer = Activator.CreateInstance(game.Type("TimerObject"));
        timer.Initialize(game.Enum("TypeTimer", "DoubleCoinsTimer"), 1000.0, 1032.2, new object[0]);
        if (paused) timer.SetPause(true, 1012.5);
        // Running at 1019.4: 1032.2 − 1019.4 = 12.8 s, rounded up to 13. Paused at 1012.5: 19.7 s
        // stays left, rounded up to 20.
        var left = (TimeSpan) Progress.Timer(game, "GetTimeLeft", (object) timer, 1019.4);
        Assert.Equal(TimeSpan.FromSeconds(seconds), left);
        game.Quit();
    }
}
