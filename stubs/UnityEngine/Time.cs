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

        public static float unscaledDeltaTime { get; internal set; } = Step;

        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)timeExact; }
        }

        public static float fixedTime
        {
            get { return (float)timeExact; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeExact; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)unscaledTimeExact; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(timeExact - EngineLoop.levelLoadTime); }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * scale;
            unscaledTimeExact += Step;
            timeExact += deltaTime;
        }

        internal static void Reset()
        {
            timeExact = 0;
            unscaledTimeExact = 0;
            scale = 1f;
            fixedDeltaTime = Step;
            deltaTime = Step;
            unscaledDeltaTime = Step;
            frameCount = 0;
        }
    }
}
