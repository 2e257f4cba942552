using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Saves made by playing: through the tutorial, merging capsules up to 5 and then 7 opened kinds.
public static class ShopSaves
{
    public const string Tutorial = IsolatedGame.ReadComics + ";wait 1;tap Capsule 1;wait 3;tap Capsule 1;wait 3;drag Cat 2 Cat 1;wait 2;press BasePopup.PressYes;press BasePopup.PressYes";

    static readonly Lazy<string> five = new Lazy<string>(() => PlayTo(null, 5));
    static readonly Lazy<string> seven = new Lazy<string>(() => PlayTo(five.Value, 7));

    public static string Five { get { return Copy(five.Value); } }
    public static string Seven { get { return Copy(seven.Value); } }

    static string Copy(string from)
    {
        var save = GameRun.NewSave();
        foreach (var file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
        }
        return save;
    }

    static string PlayTo(string from, int kinds)
    {
        var save = from == null ? GameRun.NewSave() : Copy(from);
        var game = new IsolatedGame(save);
        game.Run(from == null ? Tutorial : "wait 3");
        for (var step = 0; game.Static("PlayerData", "PlayerProgressData").GetCountOpenedCats() < kinds; step++)
        {
            var screen = game.Run("show");
            if (step > 1500) throw new Exception(screen);
            var cats = Cats(screen);
            var pair = cats.GroupBy(x => x).OrderBy(x => x.Key).FirstOrDefault(x => x.Count() > 1);
            if (Popups(screen).Length > 0) game.Run("press BasePopup.PressYes");
            else if (Count(screen, "capsules") > 0) game.Run("tap Capsule 1;wait 0.5");
            else if (pair != null) game.Run("drag Cat " + (cats.LastIndexOf(pair.Key) + 1) + " Cat " + (cats.IndexOf(pair.Key) + 1));
            else game.Run("wait 5");
        }
        game.Run("wait 2");
        game.Quit();
        return save;
    }

    public static System.Collections.Generic.List<int> Cats(string screen)
    {
        var line = Regex.Match(screen, @"creature order \(Cat N\):(.*)").Groups[1].Value;
        return Regex.Matches(line, @"=kind (\d+)").Select(x => int.Parse(x.Groups[1].Value)).ToList();
    }

    public static string[] Popups(string screen)
    {
        var line = Regex.Matches(screen, @"popups:(.*)").Last().Groups[1].Value;
        return line.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
    }

    public static double Count(string screen, string name)
    {
        return double.Parse(Regex.Matches(screen, name + @": ([\d.]+)").Last().Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int Kind(string screen, int kind)
    {
        return Cats(screen).Count(x => x == kind);
    }

    public static string[] Texts(string screen, string name)
    {
        return Regex.Matches(screen, "text " + name + ": (.*)").Select(x => x.Groups[1].Value).ToArray();
    }

    // Components of a type on live objects (hidden ones too when asked), as the scene holds them.
    public static dynamic[] All(IsolatedGame game, string type, bool includeInactive = false)
    {
        var findAll = game.Type("UnityEngine.EngineLoop").GetMethod("FindAll").MakeGenericMethod(game.Type(type));
        return ((System.Collections.IEnumerable) findAll.Invoke(null, new object[] { includeInactive })).Cast<dynamic>()
            .Where(x => includeInactive || x.gameObject.activeInHierarchy).ToArray();
    }

    public static object Field(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (field != null) return field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    public static dynamic Improvement(IsolatedGame game, string type)
    {
        return game.Static("PlayerData", "PlayerProgressData").GetImprovementData((dynamic) Enum.Parse(game.Type("TypeImprovement"), type));
    }

    public static void Approve(IsolatedGame game)
    {
        game.SetStatic("UnityEngine.Purchasing.StandInStore", "ApproveNextPurchase", true);
    }
}

public class ShopJobTests
{
    [Fact]
    public void CreatureShopSellsEachOpenedKindForCoinsAndAds()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;press GuiController.OpenCatsShopPopup;wait 1;show");
        Assert.Equal(new[] { "Kitten", "Tabby", "Fluffball", "Whiskers", "Pouncer" }, ShopSaves.Texts(screen, "catNameText"));
        Assert.Equal("560", ShopSaves.Texts(screen, "coinPriceText")[0]);
        var after = game.Run("press CatShopElem.BuyForCoins;show");
        Assert.InRange(ShopSaves.Count(screen, "coins") - ShopSaves.Count(after, "coins"), 400, 560);
        Assert.Equal(ShopSaves.Kind(screen, 0) + 1, ShopSaves.Kind(after, 0));
        Assert.Equal("643", ShopSaves.Texts(after, "coinPriceText")[0]);
        Assert.Contains("purchased: 1", ShopSaves.Texts(after, "catInfoText")[0]);
        var ad = game.Run("press CatShopElem[2].BuyForAds;show");
        Assert.Equal(ShopSaves.Kind(after, 1) + 1, ShopSaves.Kind(ad, 1));
        Assert.InRange(ShopSaves.Count(ad, "coins") - ShopSaves.Count(after, "coins"), 0, 400);
        game.Quit();
    }

    [Fact]
    public void UpgradeShopSellsAccessibleImprovementsAndDoubleCoinsForAnAd()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;press GuiController.OpenUpgradePopup;wait 1;show");
        Assert.Equal(new[] { "CreatingCapsuleTime" }, ShopSaves.All(game, "UpgradeShopElement").Select(x => (string) x.gameObject.name));
        Assert.Equal(new[] { "0" }, ShopSaves.Texts(screen, "levelText"));
        var after = game.Run("press UpgradeShopElement.TryBuy;show");
        Assert.Equal(new[] { "1" }, ShopSaves.Texts(after, "levelText"));
        Assert.Equal(new[] { "8,000" }, ShopSaves.Texts(after, "priceText"));
        Assert.InRange(ShopSaves.Count(screen, "coins") - ShopSaves.Count(after, "coins"), 1500, 2000);
        // Capsules now come every 9 s instead of 10: ten in 90 s.
        Assert.True(ShopSaves.Count(after, "capsules") + ShopSaves.Cats(after).Count <= 5, after);
        var later = game.Run("wait 90;show");
        Assert.Equal(ShopSaves.Count(after, "capsules") + 10, ShopSaves.Count(later, "capsules"));
        var doubled = game.Run("press UpgradeShopPopup.BuyDoubleCoins;wait 1;show");
        Assert.Contains("SimplePopup (DoubleCoinsPopup)", ShopSaves.Popups(doubled));
        Assert.Contains("text timeText: 01:59", doubled);
        game.Quit();
    }

    [Fact]
    public void MagnetMergesOnePairEveryThirtySecondsWhileOnEvenAwayFromRegionZero()
    {
        var game = new IsolatedGame(ShopSaves.Seven);
        game.Run("wait 3;press GuiController.OpenUpgradePopup;wait 1;press UpgradeShopElement[3].TryBuy;press BasePopup.PressNo;press MagnetController.Switch");
        Assert.True((bool) ShopSaves.Improvement(game, "Magnet").IsBoughtForUsing);
        var screen = game.Run("show");
        for (var i = 0; i < 6; i++) screen = game.Run("tap Capsule 1;wait 0.5;show");
        var cats = ShopSaves.Cats(screen).Count;
        Assert.True(ShopSaves.Kind(screen, 0) >= 4, screen);
        Assert.Equal(cats, ShopSaves.Cats(game.Run("wait 40;show")).Count);
        var merged = game.Run("press MagnetController.Switch;wait 32;show");
        Assert.Equal(cats - 1, ShopSaves.Cats(merged).Count);
        Assert.Equal(1, ShopSaves.Kind(merged, 1));
        game.Run("press MainGameWindow.TryChangeRegion 1;wait 32");
        Assert.Equal(cats - 2, (int) game.Static("PlayerData", "PlayerResourcesData").GetCountCatsByRegion(0));
        game.Quit();
    }

    // Nothing in the game makes AutoBurstBubble accessible (ImprovementsController leaves it out), so its row stays
    // hidden: the test buys it through that row's own TryBuy, with diamonds from an approved store purchase.
    [Fact]
    public void AutoBurstOpensACapsuleEveryTenSecondsWhileOn()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        ShopSaves.Approve(game);
        game.Run("wait 3;press GuiController.OpenStoreDiamond;press StoreElem[3].TryBuy;press BasePopup.PressYes;press BasePopup.PressYes;press GuiController.OpenUpgradePopup;wait 1");
        ShopSaves.All(game, "UpgradeShopElement", true).Single(x => x.gameObject.name == "AutoBurstBubble").TryBuy();
        var cats = ShopSaves.Cats(game.Run("press BasePopup.PressNo;press AutoBurstBubbleController.Switch;show")).Count;
        var screen = game.Run("wait 30;show");
        Assert.Equal(5.0, ShopSaves.Count(screen, "diamonds"));
        Assert.Equal(cats, ShopSaves.Cats(screen).Count);
        Assert.True(ShopSaves.Count(screen, "capsules") >= 2, screen);
        Assert.Equal(cats + 1, ShopSaves.Cats(game.Run("press AutoBurstBubbleController.Switch;wait 12;show")).Count);
        game.Quit();
    }

    [Fact]
    public void DiamondStoreCreditsOnlyFreeAndApprovedPurchases()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;resume;press GuiController.OpenStoreDiamond;wait 1;show");
        var plugin = game.Static("Dordevel.DordevelLocator", "plugin");
        Assert.Equal(new[] { "com.selrarel.spacecats.noads", "com.selrarel.spacecats.diamonds10", "com.selrarel.spacecats.diamonds50", "com.selrarel.spacecats.diamonds150" }, ShopSaves.Texts(screen, "title"));
        Assert.All(ShopSaves.Texts(screen, "price"), x => Assert.Equal("$0.99 USD", x));
        Assert.Equal(0.0, ShopSaves.Count(game.Run("press StoreElem[3].TryBuy;show"), "diamonds"));
        var free = game.Run("press StoreElem.TryBuy;show");
        Assert.Equal(1.0, ShopSaves.Count(free, "diamonds"));
        Assert.Contains("TakeDiamondGoodsPopup (TakeDiamondGoodsPopup)", ShopSaves.Popups(free));
        Assert.Equal(1, (int) plugin.RewardedVideosShown);
        ShopSaves.Approve(game);
        Assert.Equal(11.0, ShopSaves.Count(game.Run("press StoreElem[3].TryBuy;show"), "diamonds"));
        Assert.True((bool) plugin.BannerShown);
        ShopSaves.Approve(game);
        game.Run("press StoreElem[2].TryBuy;pause;resume");
        Assert.True((bool) game.Static("PlayerData", "PlayerResourcesData").NoAds);
        Assert.False((bool) plugin.BannerShown);
        game.Quit();
    }
}
