// Stand-in for UnityEngine.Time: game time advanced by EngineLoop in fixed steps (no sleeping). Nothing scales
// or pauses it, so the real time since start is the game time.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        internal static double timeExact;

        public static float fixedDeltaTime { get; set; } = Step;

        public static float deltaTime
        {
            get { return Step; }
        }

        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)timeExact; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)timeExact; }
        }

        internal static void Advance()
        {
            frameCount++;
            timeExact += Step;
        }
    }
}
