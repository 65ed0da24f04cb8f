// Stand-in for Unity's Screen (UnityEngine): a fixed 1920x1080 screen.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 here; Unity reports the real display's width.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static float dpi => 160f;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
