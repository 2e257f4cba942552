using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LaunchTests
{
    [Fact]
    public void FirstRunShowsLoadingComicsThenGameInRegionZero()
    {
        var output = GameRun.Play(GameRun.NewSave(), "wait 1;show;wait 2;show;" + IsolatedGame.ReadComics + ";show");
        Assert.Contains("loading ", output);
        Assert.Contains("Comics page 1/3", output);
        Assert.Contains("region: 0", output);
    }
}
