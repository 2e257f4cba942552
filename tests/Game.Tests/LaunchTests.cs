/*
 * Starts a fresh save with a scripted command string and checks the printed output: the first run
 * passes loading and comics into region 0, and the start prints its outside calls. The assembly
 * attribute turns off parallel runs for every test class in the assembly.
 */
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

    [Fact]
    public void TheStartPrintsTheOutsideCallsAndGoesOnAfterABadArgument()
    {
        var output = GameRun.Play(GameRun.NewSave(), IsolatedGame.ReadComics
            + ";press ShareController.ShareWithPath text path image/png;press ShareController.ShareWithTexture text x;show");
        Assert.Contains("Banner shown", output);
        Assert.Contains("Amplitude: session_start", output);
        Assert.Contains("Android: android.content.Intent.setType(image/png)", output);
        // ShareWithTexture gets the plain string "x", so an invalid cast error is printed, and
        // play still reaches region 0.
        Assert.Contains("error: Invalid cast", output);
        Assert.Contains("region: 0", output);
    }
}
