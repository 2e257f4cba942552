/// <summary>
/// Eight swipe directions, plus None as the zero default.
/// </summary>
public enum TypeSwipe
{
    None,
    Left,
    Right,
    Up,
    Down,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}
