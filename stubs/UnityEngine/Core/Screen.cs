// Stand-in for UnityEngine.Screen, Cursor and QualitySettings (Unity engine): they hold what is set.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 until set, while Unity reports the real window size.
        /// </summary>
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        public static bool fullScreen { get; set; } = true;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        private static int s_Level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };

        public static int GetQualityLevel() => s_Level;

        public static void SetQualityLevel(int index) => s_Level = index;
    }
}
