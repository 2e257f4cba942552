/// <summary>
/// Marker interface with no members; implementers share only this type.
/// </summary>
public interface IScrollItem
{
}
