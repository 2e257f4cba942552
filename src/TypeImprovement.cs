/// <summary>
/// The value is the ImprovementData id.
/// </summary>
public enum TypeImprovement
{
    StartCatLevel,
    CreatingCapsuleTime,
    AutoCollectCoins,
    Magnet,
    MergeScale,
    AutoBurstBubble,
    ImprovementOfCoins
}
