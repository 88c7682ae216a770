// Stand-in for Steamworks.SteamClient (Facepunch.Steamworks): a local sign-in, the user from GAME_STEAM_ID (default 1) and USER.
using System;

namespace Steamworks
{
    public static class SteamClient
    {
        public static bool IsValid { get; private set; }

        public static SteamId SteamId
        {
            get
            {
                ThrowIfNotValid();
                return s_SteamId;
            }
        }

        public static string Name
        {
            get
            {
                ThrowIfNotValid();
                return s_Name;
            }
        }

        private static SteamId s_SteamId;
        private static string s_Name;

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            if (IsValid)
            {
                throw new Exception("Calling SteamClient.Init but is already initialized");
            }
            // The id and name come from environment variables, and appid is ignored. This Init
            // never fails, unlike Facepunch.Steamworks, which throws when Steam cannot be
            // initialised.
            string id = Environment.GetEnvironmentVariable("GAME_STEAM_ID");
            s_SteamId = string.IsNullOrEmpty(id) ? 1UL : ulong.Parse(id);
            s_Name = Environment.GetEnvironmentVariable("USER") ?? "";
            IsValid = true;
        }

        // Callbacks of a local client come at once, so there is nothing queued to run.
        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
            IsValid = false;
        }

        internal static void ThrowIfNotValid()
        {
            if (!IsValid)
            {
                throw new Exception("Steam isn't initialized: call SteamClient.Init first");
            }
        }
    }
}
