/// <summary>
/// Free is the game's own; the others are parsed to UnityEngine.Purchasing.ProductType by name.
/// </summary>
public enum TypeProduct
{
    Free,
    Consumable,
    NonConsumable
}
