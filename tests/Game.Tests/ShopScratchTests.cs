using Xunit;
using Xunit.Abstractions;
public class ShopScratchTests
{
    readonly ITestOutputHelper log;
    public ShopScratchTests(ITestOutputHelper log) { this.log = log; }
    [Fact]
    public void Scratch()
    {
        var game = new IsolatedGame(GameRun.NewSave());
        foreach (var c in ShopSaves.Tutorial.Split(';')) log.WriteLine("> " + c + "\n" + game.Run(c + ";show"));
        game.Quit();
    }
}
