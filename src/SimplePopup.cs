/// <summary>
/// A popup with only a message and Yes/No buttons; what its answers do is set by whoever opens it.
/// </summary>
public class SimplePopup : FallAnimationPopup
{
}
