/*
 * Tests the creature shop, the upgrade shop, the magnet and auto-burst upgrades, and the diamond
 * store, on saves reached by real play. ShopSaves plays each save at most once, lazily. Seven
 * continues from a copy of Five, and each property hands out a fresh copy, so tests never write
 * into the played saves. PlayTo repeats one action per step until enough kinds are open.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Saves made by playing: through the tutorial, merging capsules up to 5 and then 7 opened kinds.
public static class ShopSaves
{
    /// <summary>
    /// Reads the comics, opens two capsules, merges the two creatures they gave, and accepts the
    /// two popups.
    /// </summary>
    public const string Tutorial = IsolatedGame.ReadComics + ";wait 1;tap Capsule 1;wait 3;tap Capsule 1;wait 3;drag Cat 2 Cat 1;wait 2;press BasePopup.PressYes;press BasePopup.PressYes";

    static readonly Lazy<string> five = new Lazy<string>(() => PlayTo(null, 5));
    /// <summary>
    /// Reading five.Value inside means Five is played first whenever Seven is needed.
    /// </summary>
    static readonly Lazy<string> seven = new Lazy<string>(() => PlayTo(five.Value, 7));

    public static string Five { get { return Copy(five.Value); } }
    public static string Seven { get { return Copy(seven.Value); } }

    static string Copy(string from)
    {
        var save = GameRun.NewSave();
        // Copies only the files directly inside from; subfolders are not copied.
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
        // A new save plays the tutorial; a copied one only waits out the start.
        game.Run(from == null ? Tutorial : "wait 3");
        // Each step takes one action in priority order: accept a popup, tap a capsule, merge the
        // lowest kind that has a pair, or wait 5 s.
        for (var step = 0; game.Progress().GetCountOpenedCats() < kinds; step++)
        {
            var screen = game.Run("show");
            // After more than 1500 steps, it throws with the last screen as the message.
            if (step > 1500) throw new Exception(screen);
            var cats = Screen.Cats(screen);
            var pair = cats.GroupBy(x => x).OrderBy(x => x.Key).FirstOrDefault(x => x.Count() > 1);
            if (Screen.Popups(screen).Length > 0) game.Run("press BasePopup.PressYes");
            else if (Screen.Number(screen, "capsules") > 0) game.Run("tap Capsule 1;wait 0.5");
            else if (pair != null) game.Run("drag Cat " + (cats.LastIndexOf(pair.Key) + 1) + " Cat " + (cats.IndexOf(pair.Key) + 1));
            else game.Run("wait 5");
        }
        game.Run("wait 2");
        game.Quit();
        return save;
    }
}

public class ShopJobTests
{
    [Fact]
    public void CreatureShopSellsEachOpenedKindForCoinsAndAds()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;press GuiController.OpenCatsShopPopup;wait 1;show");
        Assert.Equal(new[] { "Kitten", "Tabby", "Fluffball", "Whiskers", "Pouncer" }, Screen.Texts(screen, "catNameText"));
        Assert.Equal("560", Screen.Texts(screen, "coinPriceText")[0]);
        var after = game.Run("press CatShopElem.BuyForCoins;show");
        // The range allows for income earned while the 560 is spent.
        Assert.InRange(Screen.Number(screen, "coins") - Screen.Number(after, "coins"), 400, 560);
        Assert.Equal(Screen.Kind(screen, 0) + 1, Screen.Kind(after, 0));
        // One purchase raises the first kind's price from 560 to 643 and its purchase count to 1.
        Assert.Equal("643", Screen.Texts(after, "coinPriceText")[0]);
        Assert.Contains("purchased: 1", Screen.Texts(after, "catInfoText")[0]);
        var ad = game.Run("press CatShopElem[2].BuyForAds;show");
        Assert.Equal(Screen.Kind(after, 1) + 1, Screen.Kind(ad, 1));
        // The ad purchase adds a kind-1 creature without spending coins.
        Assert.InRange(Screen.Number(ad, "coins") - Screen.Number(after, "coins"), 0, 400);
        game.Quit();
    }

    [Fact]
    public void UpgradeShopSellsAccessibleImprovementsAndDoubleCoinsForAnAd()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;press GuiController.OpenUpgradePopup;wait 1;show");
        // CreatingCapsuleTime is the only accessible improvement row on this save.
        Assert.Equal(new[] { "CreatingCapsuleTime" }, game.FindAll("UpgradeShopElement").Select(x => (string) x.gameObject.name));
        Assert.Equal(new[] { "0" }, Screen.Texts(screen, "levelText"));
        var after = game.Run("press UpgradeShopElement.TryBuy;show");
        Assert.Equal(new[] { "1" }, Screen.Texts(after, "levelText"));
        Assert.Equal(new[] { "8,000" }, Screen.Texts(after, "priceText"));
        Assert.InRange(Screen.Number(screen, "coins") - Screen.Number(after, "coins"), 1500, 2000);
        // Capsules now come every 9 s instead of 10: ten in 90 s.
        Assert.True(Screen.Number(after, "capsules") + Screen.Cats(after).Count <= 5, after);
        var later = game.Run("wait 90;show");
        // With at most 5 objects, ten more capsules fit under the limit.
        Assert.Equal(Screen.Number(after, "capsules") + 10, Screen.Number(later, "capsules"));
        var doubled = game.Run("press UpgradeShopPopup.BuyDoubleCoins;wait 1;show");
        Assert.Contains("SimplePopup (DoubleCoinsPopup)", Screen.Popups(doubled));
        // The double-coins purchase opens its popup with "01:59" left.
        Assert.Contains("text timeText: 01:59", doubled);
        game.Quit();
    }

    [Fact]
    public void MagnetMergesOnePairEveryThirtySecondsWhileOnEvenAwayFromRegionZero()
    {
        var game = new IsolatedGame(ShopSaves.Seven);
        // Buys the magnet row, declines the popup, and presses Switch. The next 40 s show that
        // this leaves the magnet off.
        game.Run("wait 3;press GuiController.OpenUpgradePopup;wait 1;press UpgradeShopElement[3].TryBuy;press BasePopup.PressNo;press MagnetController.Switch");
        Assert.True((bool) game.Improvement("Magnet").IsBoughtForUsing);
        var screen = game.Run("show");
        for (var i = 0; i < 6; i++) screen = game.Run("tap Capsule 1;wait 0.5;show");
        var cats = Screen.Cats(screen).Count;
        // Six taps must leave at least four kind-0 creatures, enough for two merges.
        Assert.True(Screen.Kind(screen, 0) >= 4, screen);
        Assert.Equal(cats, Screen.Cats(game.Run("wait 40;show")).Count);
        var merged = game.Run("press MagnetController.Switch;wait 32;show");
        // Switched on, one pair merges within 32 s into a kind-1 creature.
        Assert.Equal(cats - 1, Screen.Cats(merged).Count);
        Assert.Equal(1, Screen.Kind(merged, 1));
        game.Run("press MainGameWindow.TryChangeRegion 1;wait 32");
        // Away in region 1, another region-0 pair merges within 32 s.
        Assert.Equal(cats - 2, (int) game.Resources().GetCountCatsByRegion(0));
        game.Quit();
    }

    // Nothing in the game makes AutoBurstBubble accessible (ImprovementsController leaves it out), so its row stays
    // hidden: the test buys it through that row's own TryBuy, with diamonds from an approved store purchase.
    [Fact]
    public void AutoBurstOpensACapsuleEveryTenSecondsWhileOn()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        // Approving lets the diamond purchase be credited.
        game.Approve();
        game.Run("wait 3;press GuiController.OpenStoreDiamond;press StoreElem[3].TryBuy;press BasePopup.PressYes;press BasePopup.PressYes;press GuiController.OpenUpgradePopup;wait 1");
        game.FindAll("UpgradeShopElement", true).Single(x => x.gameObject.name == "AutoBurstBubble").TryBuy();
        var cats = Screen.Cats(game.Run("press BasePopup.PressNo;press AutoBurstBubbleController.Switch;show")).Count;
        var screen = game.Run("wait 30;show");
        // Store row [3] credits 10 diamonds in the store test, so 5 left means the upgrade took 5.
        Assert.Equal(5.0, Screen.Number(screen, "diamonds"));
        // No capsule opens in 30 s while capsules pile up, so the first Switch left auto-burst
        // off. Switching again opens one within 12 s.
        Assert.Equal(cats, Screen.Cats(screen).Count);
        Assert.True(Screen.Number(screen, "capsules") >= 2, screen);
        Assert.Equal(cats + 1, Screen.Cats(game.Run("press AutoBurstBubbleController.Switch;wait 12;show")).Count);
        game.Quit();
    }

    [Fact]
    public void DiamondStoreCreditsOnlyFreeAndApprovedPurchases()
    {
        var game = new IsolatedGame(ShopSaves.Five);
        var screen = game.Run("wait 3;resume;press GuiController.OpenStoreDiamond;wait 1;show");
        var plugin = game.Plugin();
        Assert.Equal(new[] { "com.selrarel.spacecats.noads", "com.selrarel.spacecats.diamonds10", "com.selrarel.spacecats.diamonds50", "com.selrarel.spacecats.diamonds150" }, Screen.Texts(screen, "title"));
        Assert.All(Screen.Texts(screen, "price"), x => Assert.Equal("$0.99 USD", x));
        // An unapproved purchase credits nothing.
        Assert.Equal(0.0, Screen.Number(game.Run("press StoreElem[3].TryBuy;show"), "diamonds"));
        var free = game.Run("press StoreElem.TryBuy;show");
        // The first row is free: it shows a rewarded video and credits 1 diamond.
        Assert.Equal(1.0, Screen.Number(free, "diamonds"));
        Assert.Contains("TakeDiamondGoodsPopup (TakeDiamondGoodsPopup)", Screen.Popups(free));
        Assert.Equal(1, (int) plugin.RewardedVideosShown);
        game.Approve();
        // The approved row [3] adds 10 diamonds, and the banner keeps showing.
        Assert.Equal(11.0, Screen.Number(game.Run("press StoreElem[3].TryBuy;show"), "diamonds"));
        Assert.True((bool) plugin.BannerShown);
        game.Approve();
        game.Run("press StoreElem[2].TryBuy;pause;resume");
        Assert.True((bool) game.Resources().NoAds);
        // The approved row [2] purchase, followed by a pause and resume, sets NoAds and hides the
        // banner.
        Assert.False((bool) plugin.BannerShown);
        game.Quit();
    }
}
