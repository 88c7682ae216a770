/*
 * Holds the shared stats recorder, a Steam-backed one created by a static initializer.
 */
namespace GlobalGameStats
{
    public class GlobalGameStatsInstancier
    {
        public static GlobalGameStatsAPI Instance = new GlobalGameStatsSteamAPI();
    }
}
