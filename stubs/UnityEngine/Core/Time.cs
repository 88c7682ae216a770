// Stand-in for UnityEngine.Time (Unity engine), advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;

        internal static bool InFixedStep;

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        /// <summary>
        /// Advances only once per frame here, while in Unity it is wall-clock time that also
        /// changes within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        public static float deltaTime => InFixedStep ? fixedDeltaTime : s_DeltaTime;

        public static float unscaledDeltaTime => s_UnscaledDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float unscaledDelta)
        {
            s_UnscaledDeltaTime = unscaledDelta;
            // Not capped here, while Unity limits deltaTime to Time.maximumDeltaTime.
            s_DeltaTime = unscaledDelta * timeScale;
            unscaledTime += unscaledDelta;
            time += s_DeltaTime;
            frameCount++;
        }

        internal static void ResetTime()
        {
            time = 0f;
            unscaledTime = 0f;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
