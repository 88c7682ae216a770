/*
 * Scores heroes with a set of stat comparers. A hero's total is the sum of each comparer's
 * multiplied value, optionally plus crown points, and the rank places that total among every
 * hero's total.
 */
using System.Linq;
using UnityEngine;

namespace Stats
{
    public static class ComparersExtension
    {
        public static float GetCrownPoints(this System.Collections.Generic.IEnumerable<StatsComparerBase> comparers, HeroStats heroStats)
        {
            // Crown points are half the absolute comparer sum, so -8 and 8 both give 4; heroes
            // without the crown get 0.
            if (!heroStats.HaveCrown) { return 0f; }
            return Mathf.Abs(comparers.Sum(s => s.GetMultipliedValue(heroStats)))
                * 0.5f;
        }

        public static float ComputeTotal(this System.Collections.Generic.IEnumerable<StatsComparerBase> comparers, HeroStats heroStats, bool includeCrownPoints)
        {
            float total = comparers.Sum(s => s.GetMultipliedValue(heroStats));
            if (includeCrownPoints)
            {
                total += comparers.GetCrownPoints(heroStats);
            }
            return total;
        }

        public static int GetRank(
            this System.Collections.Generic.IEnumerable<StatsComparerBase> comparers
            , HeroStats heroStats
            , System.Collections.Generic.IEnumerable<HeroStats> allHeroStats)
        {
            float total = comparers.ComputeTotal(heroStats, true);
            // Every hero's total, crown points included, is sorted from highest to lowest, and the
            // given hero's total is located in that order.
            return Globals.Instance.GetAllHeroes()
                .Select(h => h.HeroStats)
                .Select(h => comparers.ComputeTotal(h, true))
                .OrderByDescending(p => p)
                .IndexOf(total);
        }
    }
}
