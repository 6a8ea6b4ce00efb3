// Stands in for Unity's Screen and Resolution: the player window's size (1024x768, the web page's embed size,
// unless the player sets another), the desktop resolution and the full-screen flag.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get; internal set; } = new Resolution { width = 1024, height = 768 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1024, 768, false);
            currentResolution = new Resolution { width = 1024, height = 768 };
        }
    }
}
