// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent. The game adds no listeners in code, and the
// scenes' persistent ones are not rebuilt, so Invoke has nothing to call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        public void Invoke()
        {
        }
    }
}
