/// <summary>
/// Kinds of AI; None comes first, so it is the zero default.
/// </summary>
public enum TypeAI
{
    None,
    Cat,
    Ball,
    PassiveBehaviour
}
