/// <summary>
/// None = 0 makes None the value of any unset field.
/// </summary>
public enum StateAI
{
    None = 0,
    Idle = 1,
    Walk = 2
}
