/// <summary>
/// Play order; saved, so the values stay as they are. None is skipped by TutorialController.
/// </summary>
public enum TypeTutorialScenario
{
    None,
    Merge,
    BuyCat,
    BuyImprovement,
    UsingMagnet,
    TravelBetweenRegion,
    RateUs
}
