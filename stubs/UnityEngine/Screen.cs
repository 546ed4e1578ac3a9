// Stand-in for the Unity engine's Screen, Resolution, SleepTimeout and QualitySettings: a fixed
// portrait phone screen; the settings only hold their values.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static float dpi { get; set; } = 420f;

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 30 };

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }

        public static int antiAliasing { get; set; }
    }
}
