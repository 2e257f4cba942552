using System;

/// <summary>
/// One level of an improvement: its effect and the price of reaching it from the level below.
/// </summary>
[Serializable]
public class ImprovementLevelInfo
{
    /// <summary>
    /// Seconds per capsule (CreatingCapsuleTime), seconds per auto-merge (Magnet), seconds per
    /// burst (AutoBurstBubble), merges per prize (MergeScale), hatched creature id (StartCatLevel),
    /// hours of offline income (AutoCollectCoins).
    /// </summary>
    public float Value;
    public double Price;
    public TypeMoney TypeMoney;
}
