/*
 * Records stats through Steam user stats. Each increment becomes an AddStat on an upper-cased name
 * built from the event, and SaveStats stores them. On construction it compares the stored
 * STATS_VERSION stat with the code's STATS_VERSION. When they differ it resets all stats, writes
 * the new version and saves.
 */
using Steamworks;

namespace GlobalGameStats
{
    internal class GlobalGameStatsSteamAPI : GlobalGameStatsAPI
    {
        private Logger _logger;

        public GlobalGameStatsSteamAPI()
        {
            _logger = new Logger(Logger.Level.VeryVerbose, "Steam Stats");
            
            _logger.Info("Using Steam Stats");

            // The version check runs at construction, before any increment.
            ResetStatsIfNeeded();
        }

        private void IncrementStat(string statsName, int value)
        {
            // Names are upper-cased, so the case of a hero's InternalName does not matter, e.g.
            // PICKED_abc_ALONE becomes PICKED_ABC_ALONE.
            statsName = statsName.ToUpper();
            _logger.VeryVerbose($"Incrementing stats {statsName} by {value} (int)...");
            SteamUserStats.AddStat(statsName, value);
        }

        private void IncrementStat(string statsName, float value)
        {
            statsName = statsName.ToUpper();
            _logger.VeryVerbose($"Incrementing stats {statsName} by {value} (float)...");
            SteamUserStats.AddStat(statsName, value);
        }

        public override void SaveStats()
        {
            _logger.Info("Saving steam stats...");
            SteamUserStats.StoreStats();
        }

        protected override void IncrementGamePlayedCount() => IncrementStat("TOTAL_GAME_COUNT", 1);

        /// <summary>
        /// E.g. a two-player game increments GAME_STARTED_AT_2_PLAYER.
        /// </summary>
        protected override void IncrementGameStartedAtXPlayer(int playerCount) => IncrementStat($"GAME_STARTED_AT_{playerCount}_PLAYER", 1);

        protected override void IncrementHeroWinGame(string heroInternalName, bool alone) => IncrementStat("GAME_WIN_" + (alone ? "ALONE" : "MULTI") + "_" + heroInternalName, 1);

        protected override void IncrementHeroWinLevel(int levelIndex, string heroInternalName) => IncrementStat($"LEVEL_{levelIndex}_WIN_MULTI_{heroInternalName}", 1);

        protected override void IncrementPlayerPickedCount(string heroInternalName, bool alone) => IncrementStat("PICKED_" + heroInternalName + "_" + (alone ? "ALONE" : "MULTI"), 1);

        /// <summary>
        /// Uses the float overload, so fractional time is kept.
        /// </summary>
        protected override void IncrementTotalGameTime(float time) => IncrementStat("TOTAL_GAME_TIME", time);

        protected override void ResetStatsIfNeeded()
        {
            const string name = "STATS_VERSION";

            int current = SteamUserStats.GetStatInt(name);
            int neww = STATS_VERSION;

            // Any difference triggers a reset, e.g. a stored 0 against STATS_VERSION 1. Passing
            // false keeps achievements, and writing and saving the new version lets later runs
            // find the versions equal.
            if (current != neww)
            {
                _logger.Info($"Different stats version detected. Current: {current}, New: {neww}. Request stats reset...");
                SteamUserStats.ResetAll(false);
                SteamUserStats.SetStat(name, neww);
                SaveStats();
            }
        }
    }
}
