// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values kept for the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => s_Values[key] = value;

        public static float GetFloat(string key, float defaultValue = 0f) => s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetFloat(string key, float value) => s_Values[key] = value;

        /// <summary>
        /// Does nothing, while Unity writes the values to disk.
        /// </summary>
        public static void Save()
        {
        }
    }
}
