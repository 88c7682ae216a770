// Stand-in for UnityEngine.Debug (Unity engine): the game's log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1";

        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception.ToString());
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }
    }
}
