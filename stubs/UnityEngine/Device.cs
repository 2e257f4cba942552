// Stand-in for Unity's device and quality settings: Screen, SleepTimeout, QualitySettings, SystemInfo, Graphics.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 420f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        /// <summary>
        /// The fullscreen argument is ignored and only the two fields change. Unity also applies
        /// the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public enum AnisotropicFiltering
    {
        Disable,
        Enable
    }

    public enum ShadowResolution
    {
        Low,
        Medium,
        High,
        VeryHigh
    }

    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All
    }

    public static class QualitySettings
    {
        public static bool softVegetation = true;
        public static int pixelLightCount = 4;
        public static bool realtimeReflectionProbes = true;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
        public static float lodBias = 1f;
        public static ShadowResolution shadowResolution = ShadowResolution.Medium;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static float shadowDistance = 40f;
        public static int masterTextureLimit = 0;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values set here and can be written to. Unity's SystemInfo is read-only
        /// and reports the real device.
        /// </summary>
        public static int graphicsMemorySize = 2048;
        public static int maxTextureSize = 8192;
        public static int systemMemorySize = 3746;
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier = Rendering.GraphicsTier.Tier3;
    }
}
