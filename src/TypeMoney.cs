/// <summary>
/// Currencies a price can be in, plus Free; Coin is zero.
/// </summary>
public enum TypeMoney
{
    Coin,
    Diamond,
    Free
}
