/// <summary>
/// Kinds of timer held by TimerObject; CreateCapsuleTimer is zero.
/// </summary>
public enum TypeTimer
{
    CreateCapsuleTimer,
    DoubleCoinsTimer,
    OfferPurchaseNoAdsAnd60Diamonds
}
