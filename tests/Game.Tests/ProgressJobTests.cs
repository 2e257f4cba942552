using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// Launches for the progress jobs: the save is arranged while the comics show (tutorial passed, kinds
// opened, creatures placed), then the game scene starts in normal play.
public static class Progress
{
    public const string ToGame = "press ComicsController.OnNext;press ComicsController.OnNext;press ComicsController.OnNext;wait 2";

    public static IsolatedGame Start(string save, Action<IsolatedGame> arrange = null)
    {
        var game = new IsolatedGame(save);
        game.Run("wait 3");
        foreach (var scenario in Enum.GetValues(game.Type("TypeTutorialScenario")).Cast<object>().Skip(1))
        {
            game.Static("PlayerData", "PlayerProgressData").SetTypeTutorialScenarioAsPass((dynamic) scenario);
        }
        arrange?.Invoke(game);
        game.Run(ToGame);
        return game;
    }

    public static object Value(IsolatedGame game, string type, string name)
    {
        return Enum.Parse(game.Type(type), name);
    }

    public static void OpenKinds(IsolatedGame game, int region, int count)
    {
        for (var i = 0; i < count; i++)
        {
            game.Static("PlayerData", "PlayerProgressData").AddNewCatInRegion(region);
        }
    }

    public static void AddCat(IsolatedGame game, int id, int region)
    {
        dynamic item = Activator.CreateInstance(game.Type("CatItem"));
        item.Id = id;
        item.IdRegion = region;
        game.Static("PlayerData", "PlayerResourcesData").AddNewCat(item);
    }

    public static void AddMoney(IsolatedGame game, double count, string typeMoney)
    {
        game.Static("PlayerData", "PlayerResourcesData").AddMoney(count, (dynamic) Value(game, "TypeMoney", typeMoney), true);
    }

    public static dynamic Improvement(IsolatedGame game, string type)
    {
        return game.Static("PlayerData", "PlayerProgressData").GetImprovementData((dynamic) Value(game, "TypeImprovement", type));
    }

    public static void BuyAutoCollect(IsolatedGame game, int level)
    {
        var data = Improvement(game, "AutoCollectCoins");
        for (var i = 0; i < level; i++) data.AddLevel();
        data.IsBoughtForUsing = true;
    }

    // Live components of a game type, active ones only.
    public static List<object> Active(IsolatedGame game, string type)
    {
        var findAll = game.Type("UnityEngine.EngineLoop").GetMethod("FindAll").MakeGenericMethod(game.Type(type));
        return ((System.Collections.IEnumerable) findAll.Invoke(null, new object[] { false })).Cast<object>()
            .Where(x => ((dynamic) x).gameObject.activeInHierarchy).ToList();
    }

    // A TimeController member, reached through the interface it implements explicitly.
    public static object Timer(IsolatedGame game, string method, params object[] args)
    {
        var member = game.Type("ITimeController").GetMethod(method);
        member = member.IsGenericMethodDefinition ? member.MakeGenericMethod(game.Type("TimerObject")) : member;
        return member.Invoke(game.Static("TimeController", "Instance"), args);
    }

    public static object Field(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null) return field.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    public static string Last(string screen, string name)
    {
        return Regex.Matches(screen, name + @": ?(.*)").Last().Groups[1].Value.Trim();
    }

    public static double Number(string screen, string name)
    {
        return double.Parse(Regex.Match(Last(screen, name), @"^-?[\d,.]+").Value.Replace(",", ""), System.Globalization.CultureInfo.InvariantCulture);
    }
}

public class ProgressJobTests
{
    [Fact]
    public void MagnetPullsCapsulesMergesPairsAndSpendsADiamondAfterTheFreeFirstUse()
    {
        var game = Progress.Start(GameRun.NewSave());
        var nothing = game.Run("press MainGameWindow.TryApplyMagnet;show");
        Assert.Contains("NoGoodsInformationPopup", Progress.Last(nothing, "popups"));
        Assert.Contains("nothing for the magnet", nothing);
        var finished = 0;
        ((dynamic) game.Static("GameController", "Instance")).MagnetUsageFinishedEvent += (Action) (() => finished++);

        var before = game.Run("press BasePopup.PressYes;wait 40;show");
        var capsules = (int) Progress.Number(before, "capsules");
        Assert.True(capsules >= 3);
        Assert.Contains("MagnetPopup", Progress.Last(game.Run("press MainGameWindow.TryApplyMagnet;show"), "popups"));
        var used = game.Run("press MagnetPopup.PressYes;wait 4;show");
        Assert.Equal(1, finished);
        Assert.Equal("0", Progress.Last(used, "capsules"));
        Assert.Contains("kind 1 x" + capsules / 2, used);
        Assert.Equal(0UL, (ulong) game.Static("PlayerData", "PlayerResourcesData").Diamonds);

        var broke = game.Run("wait 30;press MainGameWindow.TryApplyMagnet;press MagnetPopup.PressYes;wait 1;show");
        Assert.Contains("NoDiamondsPopup", Progress.Last(broke, "popups"));
        Progress.AddMoney(game, 2, "Diamond");
        game.Run("press BasePopup.PressYes;wait 1;press MainGameWindow.TryApplyMagnet;press MagnetPopup.PressYes;wait 4");
        Assert.Equal(2, finished);
        Assert.Equal(1UL, (ulong) game.Static("PlayerData", "PlayerResourcesData").Diamonds);
        game.Quit();
    }

    [Fact]
    public void RegionsShowTheirOwnCreaturesAndBackgroundAndRegionZeroFullSetsItsMark()
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            Progress.OpenKinds(g, 0, 6);
            Progress.AddCat(g, 5, 0);
            Progress.AddCat(g, 5, 0);
        });
        Assert.Empty(Progress.Active(game, "RegionButton"));
        var merged = game.Run("drag Cat 2 Cat 1;wait 3;show");
        Assert.Equal("creatures:", merged.Split('\n').Last(x => x.StartsWith("creatures:")).Trim());
        Assert.Equal(1, (int) game.Static("PlayerData", "PlayerResourcesData").GetCountCatsByRegion(1));
        Assert.Equal(2, Progress.Active(game, "RegionButton").Count);

        var away = game.Run("press BasePopup.PressYes;wait 1;press MainGameWindow.TryChangeRegion 1;wait 2;show");
        Assert.Equal("1", Progress.Last(away, "region"));
        Assert.Equal("kind 6 x1", Progress.Last(away, "creatures"));
        Assert.Equal("0", Progress.Last(away, "capsules"));
        var background = Progress.Field(Progress.Active(game, "BackGroundChangerScript")[0], "backGroundAboveImage");
        var regionSprite = game.Type("CatsAndUniversesDB").GetMethod("GetSpriteOfRegionInUniverse").Invoke(null, new object[] { 0, 1 });
        Assert.Same(regionSprite, ((dynamic) background).sprite);

        // Region 1's button still carries its first-visit mark, so region 0 was topped up to 15 on arrival.
        dynamic firstButton = Progress.Active(game, "RegionButton")[0];
        game.Run("wait 12");
        Assert.True((bool) firstButton.IsAttentionActive);
        var back = game.Run("press MainGameWindow.TryChangeRegion 0;wait 2;show");
        Assert.Equal("16", Progress.Last(back, "capsules"));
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
            Progress.AddCat(g, 24, 4);
            Progress.AddCat(g, 3, 0);
            Progress.AddMoney(g, 5000, "Coin");
        });
        var asked = game.Run("wait 12;press MainGameWindow.TryChangeRegion 4;wait 2;press MainGameWindow.TryRestartGame;wait 1;show");
        Assert.Contains("(SuccessRestartGamePopup)", asked);
        var resources = game.Static("PlayerData", "PlayerResourcesData");
        Assert.True((int) resources.GetCountCapsules > 0);
        game.Run("press BasePopup.PressYes");
        Assert.Equal(0, (int) resources.GetCountCapsules + (int) resources.GetCountCatsByRegion(0) + (int) resources.GetCountCatsByRegion(4));
        var done = game.Run("wait 2;show");
        Assert.Equal("0", Progress.Last(done, "region"));
        Assert.Equal("coins: 0  diamonds: 30", done.Split('\n').Last(x => x.StartsWith("coins:")).Trim());
        Assert.Equal("", Progress.Last(done, "creatures"));
        var progress = game.Static("PlayerData", "PlayerProgressData");
        Assert.Equal(0, (int) progress.GetCountOpenedCats());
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
            Progress.AddCat(g, 3, 0);
            Progress.BuyAutoCollect(g, 1);
        });
        first.Quit();
        var game = new IsolatedGame(save, 3600);
        var screen = game.Run("wait 3;show");
        Assert.Equal("15", Progress.Last(screen, "capsules"));
        Assert.Contains("StartCollectPopup", Progress.Last(screen, "popups"));
        var offered = Progress.Number(screen, "coinText");
        Assert.InRange(offered, 18 * 1780, 18 * 1810);
        var before = Progress.Number(screen, "coins");
        var taken = game.Run("press StartCollectPopup.PressNo;wait 1;show");
        Assert.InRange(Progress.Number(taken, "coins") - before, offered, offered + 18 * 3);
        game.Quit();
    }

    [Fact]
    public void DoubleCoinsShowTheTimeLeftMarkCoinPopsAndOfferToContinueWhenOver()
    {
        var game = Progress.Start(GameRun.NewSave(), g =>
        {
            Progress.OpenKinds(g, 0, 4);
            Progress.AddCat(g, 3, 0);
        });
        var started = game.Run("press GuiController.OpenUpgradePopup;wait 1;press UpgradeShopPopup.BuyDoubleCoins;wait 1;show");
        Assert.Contains("(DoubleCoinsPopup)", started);
        Assert.Equal("01:59", Progress.Last(started, "timeText"));
        game.Run("press BasePopup.PressYes;wait 1;press UpgradeShopPopup.Close;wait 1;tap Cat 1;wait 0.5");
        var coin = Progress.Active(game, "CoinObjectScript").Single();
        var icon = ((dynamic) Progress.Field(coin, "coinIcoSpriteRenderer")).sprite;
        Assert.Same(Progress.Field(coin, "x2CoinsSprite"), icon);
        Assert.NotSame(Progress.Field(coin, "simpleCoinSprite"), icon);

        dynamic timer = Progress.Timer(game, "GetTimer", Progress.Value(game, "TypeTimer", "DoubleCoinsTimer"));
        timer.TimeEnd -= 7200 - 20;
        var ended = game.Run("wait 25;show");
        Assert.DoesNotContain("timeText", ended);
        Assert.Contains("(OfferContinueX2Popup)", ended);
        game.Quit();
    }
}
