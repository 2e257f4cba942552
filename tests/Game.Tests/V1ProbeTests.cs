using Xunit;
using System;
using System.Linq;
public class V1ProbeTests
{
    [Fact]
    public void Probe()
    {
        var save = GameRun.NewSave();
        var game = new IsolatedGame(save);
        game.Run(CoreJobTests.Tutorial+ ";wait 5;tap Capsule 1;tap Cat 1;tap Cat 2;press GuiController.OpenSettingsPopup;press SettingsController.ToggleSound;"
            + "press SettingsController.Close;press GuiController.OpenUpgradePopup;press UpgradeShopPopup.BuyDoubleCoins;wait 3");
        game.Quit();
        var next = new IsolatedGame(save);
        next.Run("wait 0.1"); var s = "";
        var steps = new Func<object>[] {
          () => CoreJobTests.Resources(next).Coins,
          () => next.Static("PlayerData", "SoundVolume"),
          () => next.Static("PlayerData", "PlayerProgressData").GetImprovementData(CoreJobTests.Enum(next, "TypeImprovement", "Magnet")).Level,
          () => next.Static("PlayerData", "PlayerProgressData").IsTypeTutorialScenarioPassed(CoreJobTests.Enum(next, "TypeTutorialScenario", "Merge")),
          () => next.Static("PlayerData", "PlayerStatisticData").CountGlobalTappedCats,
          () => next.Static("PlayerData", "PlayerTimersDataWrapper").GetTimer(CoreJobTests.Enum(next, "TypeTimer", "DoubleCoinsTimer")).TimeEnd,
        };
        foreach (var st in steps) { try { s += " " + st(); } catch (Exception e) { s += " EXC " + e.Message; } }
        Assert.Fail(s);
    }
}
