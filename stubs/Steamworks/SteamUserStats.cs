// Stand-in for Steamworks.SteamUserStats (Facepunch.Steamworks): user stats and achievements kept in memory for the process.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> s_IntStats = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> s_FloatStats = new Dictionary<string, float>();
        private static readonly Dictionary<string, bool> s_Achievements = new Dictionary<string, bool>();

        // How many times the stats were stored, for tests to read back.
        public static int StoreCount { get; private set; }

        public static bool AddStat(string name, int amount = 1)
        {
            return SetStat(name, GetStatInt(name) + amount);
        }

        public static bool AddStat(string name, float amount = 1f)
        {
            return SetStat(name, GetStatFloat(name) + amount);
        }

        /// <summary>
        /// Any stat name is accepted and kept at once, in memory. Steamworks returns false for a
        /// stat the app does not define, and it uploads stats only on StoreStats.
        /// </summary>
        public static bool SetStat(string name, int value)
        {
            SteamClient.ThrowIfNotValid();
            s_IntStats[name] = value;
            return true;
        }

        public static bool SetStat(string name, float value)
        {
            SteamClient.ThrowIfNotValid();
            s_FloatStats[name] = value;
            return true;
        }

        public static int GetStatInt(string name)
        {
            SteamClient.ThrowIfNotValid();
            return s_IntStats.TryGetValue(name, out int value) ? value : 0;
        }

        public static float GetStatFloat(string name)
        {
            SteamClient.ThrowIfNotValid();
            return s_FloatStats.TryGetValue(name, out float value) ? value : 0f;
        }

        public static bool StoreStats()
        {
            SteamClient.ThrowIfNotValid();
            StoreCount++;
            return true;
        }

        public static bool ResetAll(bool includeAchievements)
        {
            SteamClient.ThrowIfNotValid();
            s_IntStats.Clear();
            s_FloatStats.Clear();
            if (includeAchievements)
            {
                foreach (string id in s_Achievements.Keys.ToArray())
                {
                    s_Achievements[id] = false;
                }
            }
            return true;
        }

        internal static bool IsAchieved(string identifier)
        {
            return s_Achievements.TryGetValue(identifier, out bool achieved) && achieved;
        }

        internal static void SetAchieved(string identifier, bool achieved)
        {
            SteamClient.ThrowIfNotValid();
            s_Achievements[identifier] = achieved;
        }
    }
}
