/*
 * Tests the shop rules by driving an IsolatedGame with semicolon-separated scripts of "press",
 * "wait" and "show" commands. Assertions read both the text that "show" returns, through the
 * Screen helpers, and live objects reached through FindAll, Progress, Improvement, Field and
 * Static. Most tests launch a save, capture a screen before acting and another after, then compare
 * the two. Each test ends with Quit. The tests cover creature prices in coins, diamonds and ads,
 * the shortage and no-room popups, when improvements unlock and what they cost, and store
 * purchases.
 */
using System;
using System.Linq;
using Xunit;

public class ShopRuleTests
{
    /// <summary>
    /// A null save starts a new save and plays the tutorial script, which the tests treat as a
    /// first session. Any other save is loaded and given 3 waits to settle before the test acts.
    /// </summary>
    static IsolatedGame Launch(string save)
    {
        var game = new IsolatedGame(save ?? GameRun.NewSave());
        game.Run(save == null ? ShopSaves.Tutorial : "wait 3");
        return game;
    }

    [Fact]
    public void CoinPriceRisesBy115PerCreatureBoughtOfThatKindOnly()
    {
        var game = Launch(ShopSaves.Five);
        game.Run("press GuiController.OpenCatsShopPopup;wait 1");
        // The second kind's coin price is read before any purchase, so the final assert can show
        // that buying the first kind left it unchanged.
        var otherKind = (long) game.FindAll("CatShopElem")[1].GetCoinsPrice;
        // For n = 2 the bound is 560 × 1.3225 = 740.6, truncated to 740, so prices from 739 to 740
        // pass.
        for (var bought = 0; bought < 4; bought++)
        {
            // 560 × 1.15^n, truncated (the factors are floats: a coin lower at most).
            Assert.InRange((long) game.FindAll("CatShopElem")[0].GetCoinsPrice, (long) (560 * Math.Pow(1.15, bought)) - 1, (long) (560 * Math.Pow(1.15, bought)));
            game.Run("press CatShopElem.BuyForCoins");
        }
        // Only coin purchases are counted here, and there were four, all of kind 0.
        Assert.Equal(4, (int) game.Progress().GetCountOfBoughtCat(0, game.Enum("TypeMoney", "Coin")));
        Assert.Equal(otherKind, (long) game.FindAll("CatShopElem")[1].GetCoinsPrice);
        game.Quit();
    }

    [Fact]
    public void DiamondPurchaseChargesTheDiamondPriceAndLeavesTheCoinPrice()
    {
        var game = Launch(ShopSaves.Five);
        // Without this call, a store purchase stays unpaid, as the later test that checks unpaid
        // purchases shows. The asserts below expect the pack at index 3 to bring 10 diamonds.
        game.Approve();
        var screen = game.Run("press GuiController.OpenStoreDiamond;press StoreElem[3].TryBuy;press BasePopup.PressYes;press BasePopup.PressYes;press GuiController.OpenCatsShopPopup;wait 1;show");
        var after = game.Run("press CatShopElem.BuyForDiamonds;show");
        Assert.Equal(10.0 - 3, Screen.Number(after, "diamonds"));
        // The value for kind 0 must go up by exactly one after the diamond purchase.
        Assert.Equal(Screen.Kind(screen, 0) + 1, Screen.Kind(after, 0));
        // The coin price stays at the base of 560, so a diamond purchase does not move the coin
        // price curve.
        Assert.Equal(new[] { "560", "3" }, new[] { Screen.Texts(after, "coinPriceText")[0], Screen.Texts(after, "diamondPriceText")[0] });
        game.Quit();
    }

    /// <summary>
    /// The three scripts are: buying the sixth kind with coins, buying with diamonds while holding
    /// none, and a second improvement buy meant to find too few coins.
    /// </summary>
    [Theory]
    [InlineData("press GuiController.OpenCatsShopPopup;wait 1;press CatShopElem[5].BuyForCoins", "NoCoinsPopup")]
    [InlineData("press GuiController.OpenCatsShopPopup;wait 1;press CatShopElem.BuyForDiamonds", "NoDiamondsPopup")]
    [InlineData("press GuiController.OpenUpgradePopup;wait 1;press UpgradeShopElement.TryBuy;press UpgradeShopElement.TryBuy", "NoCoinsPopup")]
    public void TooLittleMoneyOpensItsShortagePopupAndBuysNothing(string commands, string popup)
    {
        var game = Launch(ShopSaves.Five);
        var screen = game.Run("show");
        var after = game.Run(commands + ";wait 1;show");
        // Exactly one popup must be open, written as its type followed by its name in brackets.
        Assert.Equal(new[] { "SimplePopup (" + popup + ")" }, Screen.Popups(after));
        Assert.Equal(Screen.Cats(screen).Count, Screen.Cats(after).Count);
        Assert.Equal(0.0, Screen.Number(after, "diamonds"));
        // Level 0 or 1 passes, because the first of the two improvement buys may or may not go
        // through.
        Assert.InRange((int) game.Improvement("CreatingCapsuleTime").Level, 0, 1);
        game.Quit();
    }

    [Fact]
    public void NoRoomInTheKindsRegionOpensNoRoomAndChargesNothing()
    {
        var game = Launch(ShopSaves.Five);
        // After 200 waits, capsules plus creatures must add up to 16, which is the point where the
        // region is full.
        var screen = game.Run("wait 200;show");
        Assert.Equal(16.0, Screen.Number(screen, "capsules") + Screen.Cats(screen).Count);
        var after = game.Run("press GuiController.OpenCatsShopPopup;wait 1;press CatShopElem.BuyForCoins;wait 1;show");
        Assert.Equal(new[] { "NoRoomPopup (NoRoomPopup)" }, Screen.Popups(after));
        Assert.Equal(Screen.Cats(screen).Count, Screen.Cats(after).Count);
        // Coins keep accruing, so a strict rise shows that the refused purchase took no charge.
        Assert.True(Screen.Number(after, "coins") > Screen.Number(screen, "coins"));
        game.Quit();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AdOfferShowsFromTheSecondSession(bool secondSession)
    {
        // A null save goes through Launch's tutorial path, which is the first session.
        var game = Launch(secondSession ? ShopSaves.Five : null);
        game.Run("press GuiController.OpenCatsShopPopup;wait 1");
        // Field returns an untyped value, so it is read as dynamic to get the ad button's
        // activeSelf.
        var offers = game.FindAll("CatShopElem").Select(x => (bool) ((dynamic) game.Field(x, "adsButton")).activeSelf).ToArray();
        Assert.Equal(secondSession ? 5 : 2, offers.Length);
        Assert.All(offers, x => Assert.Equal(secondSession, x));
        game.Quit();
    }

    [Fact]
    public void AdOfferEndsAfterTwoAdsARun()
    {
        var save = ShopSaves.Five;
        var game = Launch(save);
        var screen = game.Run("press GuiController.OpenCatsShopPopup;wait 1;show");
        // Two ad purchases add two creatures of kind 0 and hide the ad button on every element.
        var after = game.Run("press CatShopElem.BuyForAds;press CatShopElem.BuyForAds;show");
        Assert.Equal(Screen.Kind(screen, 0) + 2, Screen.Kind(after, 0));
        Assert.All(game.FindAll("CatShopElem"), x => Assert.False((bool) ((dynamic) game.Field(x, "adsButton")).activeSelf));
        game.Quit();
        // Relaunching from the same save shows every ad button again, so the two-ad limit applies
        // to a single run.
        game = Launch(save);
        game.Run("press GuiController.OpenCatsShopPopup;wait 1");
        Assert.All(game.FindAll("CatShopElem"), x => Assert.True((bool) ((dynamic) game.Field(x, "adsButton")).activeSelf));
        game.Quit();
    }

    // Kinds past the saves' own are opened as a merge opens them (AddNewCatInRegion), in their regions (six a region).
    [Theory]
    [InlineData(2, new string[0])]
    [InlineData(5, new[] { "CreatingCapsuleTime" })]
    [InlineData(6, new[] { "CreatingCapsuleTime", "AutoCollectCoins" })]
    [InlineData(7, new[] { "CreatingCapsuleTime", "AutoCollectCoins", "Magnet" })]
    [InlineData(8, new[] { "CreatingCapsuleTime", "AutoCollectCoins", "Magnet", "MergeScale" })]
    [InlineData(9, new[] { "StartCatLevel", "CreatingCapsuleTime", "AutoCollectCoins", "Magnet", "MergeScale" })]
    public void ImprovementsBecomeAccessibleAtFiveToNineOpenedKinds(int kinds, string[] rows)
    {
        // The smallest fitting save is used: a new game below 5 kinds, Five for 5–6 kinds and
        // Seven from 7 kinds up.
        var game = Launch(kinds < 5 ? null : kinds < 7 ? ShopSaves.Five : ShopSaves.Seven);
        var progress = game.Progress();
        for (int opened = progress.GetCountOpenedCats(); opened < kinds; opened++)
        {
            // Each kind opens in region opened / 6, so kinds 0–5 go to region 0 and the seventh
            // kind (opened = 6) goes to region 1.
            progress.AddNewCatInRegion(opened / 6);
        }
        game.Run("press GuiController.OpenUpgradePopup;wait 1");
        Assert.Equal(rows, game.FindAll("UpgradeShopElement").Select(x => (string) x.gameObject.name));
        game.Quit();
    }

    [Theory]
    [InlineData(1, "CreatingCapsuleTime", 2000, "8,000")]
    [InlineData(2, "AutoCollectCoins", 5000, "20,000")]
    [InlineData(3, "Magnet", 15000, "60,000")]
    public void ImprovementLevelCostsItsImprovementsDbPrice(int row, string type, int price, string nextPrice)
    {
        var game = Launch(ShopSaves.Seven);
        var screen = game.Run("press GuiController.OpenUpgradePopup;wait 1;show");
        // N0 with the invariant culture formats 2000 as "2,000", which matches the on-screen text.
        Assert.Equal(price.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), Screen.Texts(screen, "priceText")[row - 1]);
        var after = game.Run("press UpgradeShopElement[" + row + "].TryBuy;show");
        // Income during the script can offset part of the charge, so a price of 2000 allows a coin
        // drop from 1000 to 2000.
        Assert.InRange(Screen.Number(screen, "coins") - Screen.Number(after, "coins"), price - 1000, price);
        Assert.Equal(1, (int) game.Improvement(type).Level);
        Assert.Equal("1", Screen.Texts(after, "levelText")[row - 1]);
        // Each case expects the next level to cost four times the first, for example 2000 followed
        // by 8,000.
        Assert.Equal(nextPrice, Screen.Texts(after, "priceText")[row - 1]);
        game.Quit();
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(5)]
    public void PurchaseAnsweredUnpaidCreditsNothing(int row)
    {
        var game = Launch(ShopSaves.Five);
        // No Approve call is made, so the purchase is left unpaid.
        var after = game.Run("press GuiController.OpenStoreDiamond;wait 1;press StoreElem[" + row + "].TryBuy;wait 1;show");
        Assert.Equal(0.0, Screen.Number(after, "diamonds"));
        Assert.False((bool) game.Resources().NoAds);
        Assert.Equal(new[] { "StoreDiamondPopup (StoreDiamondsPopup)" }, Screen.Popups(after));
        // The static purchase flag must be cleared again, or the shop would still treat the
        // purchase as running.
        Assert.False((bool) game.Static("StoreElem", "IsPurchaseProcess"));
        game.Quit();
    }

    [Fact]
    public void ANewInstallGetsTheOwnedNoAdsBackAsARestore()
    {
        // The hook runs while the game is built and adds the no-ads product to ApprovedPurchases,
        // so the new save starts with that product already approved.
        var game = new IsolatedGame(GameRun.NewSave(), 0, g => g.Static("UnityEngine.Purchasing.StandInStore", "ApprovedPurchases").Add("com.selrarel.spacecats.noads"));
        Assert.True((bool) game.Resources().NoAds);
        // Some logged analytics event must contain "restore", which marks the no-ads grant as a
        // restore.
        Assert.Contains(((System.Collections.IEnumerable) game.Static("Amplitude", "Instance").LoggedEvents).Cast<object>(), e => e.ToString().Contains("restore"));
        game.Quit();
    }
}
