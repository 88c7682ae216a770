// Stand-in for UnityEngine.Application (Unity engine).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static event Action quitting;

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static string version => "1.0";

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // GAME_PERSISTENT_DATA_PATH when set, else a folder of the user's.
        public static string persistentDataPath
            => Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
               ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TwinStickRoguelike");

        /// <summary>
        /// Only raises quitting, and the process goes on; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => Engine.Quit();

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void ResetQuitting() => quitting = null;
    }

    public enum ThreadPriority
    {
        BelowNormal = 1,
        High = 4
    }
}
