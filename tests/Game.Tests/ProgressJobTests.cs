/*
 * Drives whole game sessions to check progress features: the magnet, region changes and their
 * marks, restarting from region 4, earnings on a later launch, and the double-coins timer. Start
 * always runs the caller's arrange step before ToGame, so kinds, creatures and money set there are
 * already in the save when the game scene reads it. The other Progress helpers act on game objects
 * returned by IsolatedGame accessors. Timer reaches TimeController members by reflection, because
 * the implementation is explicit. Every test ends with Quit.
 */
using System;
using System.Linq;
using Xunit;

// Launches for the progress jobs: the save is arranged while the comics show (tutorial passed, kinds
// opened, creatures placed), then the game scene starts in normal play.
public static class Progress
{
    public static IsolatedGame Start(string save, Action<IsolatedGame> arrange = null)
    {
        var game = new IsolatedGame(save);
        game.Run("wait 3");
        game.PassTutorialScenarios();
        arrange?.Invoke(game);
        game.Run(IsolatedGame.ToGame);
        return game;
    }

    /// <summary>
    /// Calls AddNewCatInRegion once per kind, so a count of 0 opens nothing.
    /// </summary>
    public static void OpenKinds(IsolatedGame game, int region, int count)
    {
        for (var i = 0; i < count; i++)
        {
            game.Progress().AddNewCatInRegion(region);
        }
    }

    /// <summary>
    /// typeMoney is a TypeMoney member name, such as "Coin" or "Diamond", converted through
    /// game.Enum before the money is added.
    /// </summary>
    public static void AddMoney(IsolatedGame game, double count, string typeMoney)
    {
        game.Resources().AddMoney(count, game.Enum("TypeMoney", typeMoney), true);
    }

    /// <summary>
    /// Adds level steps on top of the current level, then marks the improvement bought; a level of
    /// 0 only marks it bought.
    /// </summary>
    public static void BuyAutoCollect(IsolatedGame game, int level)
    {
        var data = game.Improvement("AutoCollectCoins");
        for (var i = 0; i < level; i++) data.AddLevel();
        data.IsBoughtForUsing = true;
    }

    // A TimeController member, reached through the interface it implements explicitly.
    public static object Timer(IsolatedGame game, string method, params object[] args)
    {
        var member = game.Type("ITimeController").GetMethod(method);
        // Generic definitions are closed over TimerObject first, because Invoke cannot call an
        // open generic method; other methods are used unchanged.
        member = member.IsGenericMethodDefinition ? member.MakeGenericMethod(game.Type("TimerObject")) : member;
        // Invoking the interface's MethodInfo on the TimeController instance reaches the explicit
        // implementation without a cast.
        return member.Invoke(game.Static("TimeController", "Instance"), args);
    }
}

public class ProgressJobTests
{
    [Fact]
    public void MagnetPullsCapsulesMergesPairsAndSpendsADiamondAfterTheFreeFirstUse()
    {
        var game = Progress.Start(GameRun.NewSave());
        // A fresh game has nothing for the magnet to pull, so only the no-goods popup and its
        // message appear.
        var nothing = game.Run("press MainGameWindow.TryApplyMagnet;show");
        Assert.Contains("NoGoodsInformationPopup", Screen.Last(nothing, "popups"));
        Assert.Contains("nothing for the magnet", nothing);
        var finished = 0;
        ((dynamic) game.Static("GameController", "Instance")).MagnetUsageFinishedEvent += (Action) (() => finished++);

        var before = game.Run("press BasePopup.PressYes;wait 40;show");
        var capsules = (int) Screen.Number(before, "capsules");
        // The 40 s wait must leave at least 3 capsules, so that at least one pair forms.
        Assert.True(capsules >= 3);
        Assert.Contains("MagnetPopup", Screen.Last(game.Run("press MainGameWindow.TryApplyMagnet;show"), "popups"));
        var used = game.Run("press MagnetPopup.PressYes;wait 4;show");
        Assert.Equal(1, finished);
        Assert.Equal("0", Screen.Last(used, "capsules"));
        // All capsules are pulled and merged in pairs into kind 1, for example 7 capsules give
        // "kind 1 x3".
        Assert.Contains("kind 1 x" + capsules / 2, used);
        // The first use is free, so diamonds stay at 0.
        Assert.Equal(0UL, (ulong) game.Resources().Diamonds);

        var broke = game.Run("wait 30;press MainGameWindow.TryApplyMagnet;press MagnetPopup.PressYes;wait 1;show");
        // The next use costs a diamond, and with none the NoDiamondsPopup opens.
        Assert.Contains("NoDiamondsPopup", Screen.Last(broke, "popups"));
        Progress.AddMoney(game, 2, "Diamond");
        game.Run("press BasePopup.PressYes;wait 1;press MainGameWindow.TryApplyMagnet;press MagnetPopup.PressYes;wait 4");
        Assert.Equal(2, finished);
        // With 2 diamonds added, the second use spends one and leaves 1, and finished reaches 2.
        Assert.Equal(1UL, (ulong) game.Resources().Diamonds);
        game.Quit();
    }

    [Fact]
    public void RegionsShowTheirOwnCreaturesAndBackgroundAndRegionZeroFullSetsItsMark()
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            Progress.OpenKinds(g, 0, 6);
            g.AddCat(5, 0);
            g.AddCat(5, 0);
        });
        // No region buttons exist while only region 0 is open.
        Assert.Empty(game.FindAll("RegionButton"));
        // Merging the two kind-5 creatures makes a kind-6 creature counted in region 1. Region 0's
        // creatures line becomes empty and two region buttons appear.
        var merged = game.Run("drag Cat 2 Cat 1;wait 3;show");
        Assert.Equal("creatures:", merged.Split('\n').Last(x => x.StartsWith("creatures:")).Trim());
        Assert.Equal(1, (int) game.Resources().GetCountCatsByRegion(1));
        Assert.Equal(2, game.FindAll("RegionButton").Length);

        var away = game.Run("press BasePopup.PressYes;wait 1;press MainGameWindow.TryChangeRegion 1;wait 2;show");
        Assert.Equal("1", Screen.Last(away, "region"));
        // Region 1 shows only its own kind-6 creature and none of region 0's capsules.
        Assert.Equal("kind 6 x1", Screen.Last(away, "creatures"));
        Assert.Equal("0", Screen.Last(away, "capsules"));
        var background = game.Field(game.FindAll("BackGroundChangerScript")[0], "backGroundAboveImage");
        // The static method is invoked with a null target and the arguments 0 and 1. The
        // background must hold that same sprite object.
        var regionSprite = game.Type("CatsAndUniversesDB").GetMethod("GetSpriteOfRegionInUniverse").Invoke(null, new object[] { 0, 1 });
        Assert.Same(regionSprite, ((dynamic) background).sprite);

        // Region 1's button still carries its first-visit mark, so region 0 was topped up to 15 on arrival.
        dynamic firstButton = game.FindAll("RegionButton")[0];
        game.Run("wait 12");
        Assert.True((bool) firstButton.IsAttentionActive);
        var back = game.Run("press MainGameWindow.TryChangeRegion 0;wait 2;show");
        // One capsule above the 15 from the top-up is present by this show.
        Assert.Equal("16", Screen.Last(back, "capsules"));
        // Returning to region 0 clears its button's mark.
        Assert.False((bool) firstButton.IsAttentionActive);
        game.Quit();
    }

    [Fact]
    public void RestartInRegionFourClearsTheWorldGivesThirtyDiamondsAndRaisesTheUniverse()
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            for (var region = 0; region < 4; region++) Progress.OpenKinds(g, region, 6);
            Progress.OpenKinds(g, 4, 4);
            g.AddCat(24, 4);
            g.AddCat(3, 0);
            Progress.AddMoney(g, 5000, "Coin");
        });
        // With four kinds of region 4 open, the restart from region 4 is offered through the
        // success popup.
        var asked = game.Run("wait 12;press MainGameWindow.TryChangeRegion 4;wait 2;press MainGameWindow.TryRestartGame;wait 1;show");
        Assert.Contains("(SuccessRestartGamePopup)", asked);
        var resources = game.Resources();
        // Capsules must exist beforehand so their removal can be seen.
        Assert.True((int) resources.GetCountCapsules > 0);
        game.Run("press BasePopup.PressYes");
        // Confirming clears capsules and the creatures of regions 0 and 4 at once, before any
        // wait.
        Assert.Equal(0, (int) resources.GetCountCapsules + (int) resources.GetCountCatsByRegion(0) + (int) resources.GetCountCatsByRegion(4));
        var done = game.Run("wait 2;show");
        Assert.Equal("0", Screen.Last(done, "region"));
        // The 5000 coins are reset to 0, and the restart grants 30 diamonds.
        Assert.Equal("coins: 0  diamonds: 30", done.Split('\n').Last(x => x.StartsWith("coins:")).Trim());
        Assert.Equal("", Screen.Last(done, "creatures"));
        var progress = game.Progress();
        Assert.Equal(0, (int) progress.GetCountOpenedCats());
        // Opened kinds reset to 0, and GetLevelUniversity(0) reads 1.
        Assert.Equal(1, (int) progress.GetLevelUniversity(0));
        game.Quit();
    }

    [Fact]
    public void ComingBackLaterBringsCapsulesAndTheCollectPopupWithHalfTheAbsenceInCoins()
    {
        var save = GameRun.NewSave();
        var first = Progress.Start(save, g =>
        {
            Progress.OpenKinds(g, 0, 4);
            g.AddCat(3, 0);
            Progress.BuyAutoCollect(g, 1);
        });
        first.Quit();
        // Second launch of the same save with an offset of 3600 s.
        var game = new IsolatedGame(save, 3600);
        var screen = game.Run("wait 3;show");
        // The capsules stop at the 15 cap.
        Assert.Equal("15", Screen.Last(screen, "capsules"));
        Assert.Contains("StartCollectPopup", Screen.Last(screen, "popups"));
        var offered = Screen.Number(screen, "coinText");
        // Half of 3600 s is 1800 s, times 18 coins a second is about 32,400. The range allows 20 s
        // either side.
        Assert.InRange(offered, 18 * 1780, 18 * 1810);
        var before = Screen.Number(screen, "coins");
        var taken = game.Run("press StartCollectPopup.PressNo;wait 1;show");
        // PressNo takes the offer unchanged. The extra 18 × 3 allows for creature income during
        // the wait.
        Assert.InRange(Screen.Number(taken, "coins") - before, offered, offered + 18 * 3);
        game.Quit();
    }

    [Fact]
    public void DoubleCoinsShowTheTimeLeftMarkCoinPopsAndOfferToContinueWhenOver()
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            Progress.OpenKinds(g, 0, 4);
            g.AddCat(3, 0);
        });
        var started = game.Run("press GuiController.OpenUpgradePopup;wait 1;press UpgradeShopPopup.BuyDoubleCoins;wait 1;show");
        Assert.Contains("(DoubleCoinsPopup)", started);
        // A 7200 s timer shows "01:59" once the first moments have passed.
        Assert.Equal("01:59", Screen.Last(started, "timeText"));
        game.Run("press BasePopup.PressYes;wait 1;press UpgradeShopPopup.Close;wait 1;tap Cat 1;wait 0.5");
        var coin = game.FindAll("CoinObjectScript").Single();
        var icon = game.Field(coin, "coinIcoSpriteRenderer").sprite;
        // The coin popped by tapping the creature uses the x2 sprite, not the simple one.
        Assert.Same(game.Field(coin, "x2CoinsSprite"), icon);
        Assert.NotSame(game.Field(coin, "simpleCoinSprite"), icon);

        dynamic timer = Progress.Timer(game, "GetTimer", game.Enum("TypeTimer", "DoubleCoinsTimer"));
        // Moving the end 7180 s earlier leaves about 20 s, so the 25 s wait outlasts the timer.
        timer.TimeEnd -= 7200 - 20;
        var ended = game.Run("wait 25;show");
        Assert.DoesNotContain("timeText", ended);
        // When the timer ends, its time text goes away and the offer to continue opens.
        Assert.Contains("(OfferContinueX2Popup)", ended);
        game.Quit();
    }
}
