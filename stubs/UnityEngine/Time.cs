// Stand-in for UnityEngine.Time: game time advanced by EngineLoop in fixed steps (no sleeping).
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        internal static double timeExact;
        internal static double unscaledTimeExact;
        private static float scale = 1f;

        public static float fixedDeltaTime { get; set; } = Step;

        public static float deltaTime { get; internal set; } = Step;

        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)timeExact; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)unscaledTimeExact; }
        }

        public static float timeScale
        {
            get { return scale; }
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * scale;
            unscaledTimeExact += Step;
            timeExact += deltaTime;
        }
    }
}
