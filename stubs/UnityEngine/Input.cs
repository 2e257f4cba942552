// Stand-in for UnityEngine.Input and KeyCode: keys pressed by the host (EngineLoop.PressKey) are down
// for one frame; the pointer position is EngineLoop.MousePosition.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324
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

        public static bool GetKey(KeyCode key)
        {
            return EngineLoop.keysDown.Contains(key);
        }
    }
}
