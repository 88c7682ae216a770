/*
 * One shared instance resets all of the player's Steam stats and achievements, then stores that
 * reset on Steam.
 */
using Steamworks;
using UnityEngine;

namespace Achievements
{
    public class AchievementsManager
    {
        public static AchievementsManager Instance { get; } = new AchievementsManager();

        public void EraseSave()
        {
            Debug.Log("Erase achievements");
            SteamUserStats.ResetAll(true);
            SteamUserStats.StoreStats();
        }
    }
}
