// Stand-in for UnityEngine.Input and KeyCode: keys pressed by the host (EngineLoop.PressKey) are down
// for one frame; the pointer position is EngineLoop.MousePosition.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return EngineLoop.MousePosition; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return EngineLoop.keysDown.Contains(key);
        }
    }
}
