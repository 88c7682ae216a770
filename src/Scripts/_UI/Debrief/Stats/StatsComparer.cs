/*
 * Describes the debrief stat categories. Each StatsComparer reads one value from a HeroStats
 * through its getter, formats it, multiplies it by its points weight and tells whether a hero
 * holds the best value among all heroes. AllStatsComparer holds one comparer for each counter that
 * ComputePoints scores, with weights copied from HeroStats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization;

namespace Stats
{
    public abstract class StatsComparerBase
    {
        private LocalizedString _displayName;
        public LocalizedString DisplayName => _displayName;

        /// <summary>
        /// Zero means the category carries no weight, which is what HavePointsMultiplier tests.
        /// </summary>
        protected float _pointsMultipler;
        public bool HavePointsMultiplier => _pointsMultipler != 0;

        /// <summary>
        /// These initial values are overwritten by the constructor, whose default for
        /// canBeBestIfNull is false.
        /// </summary>
        protected bool _normalOrder = true;
        protected bool _canBeBestIfNull = true;

        public StatsComparerBase(LocalizedString displayName,
                                 int spriteIconIndex = -1,
                                 bool normalOrder = true,
                                 bool canBeBestIfNull = false,
                                 float pointsMultiplier = 0)
        {
            _displayName = displayName;
            // Hands the icon index to the localized text as imageIndex; -1 when none is given.
            _displayName.AddOrSetParameter("imageIndex", spriteIconIndex);
            _normalOrder = normalOrder;
            _canBeBestIfNull = canBeBestIfNull;
            _pointsMultipler = pointsMultiplier;
        }

        public abstract bool IsBest(HeroStats h, IEnumerable<HeroStats> allStats);
        public abstract string GetValueString(HeroStats h);
        public abstract string GetMultipliedDetailsValueString(HeroStats h);
        public abstract string GetMultipliedValueString(HeroStats h);
        public abstract float GetMultipliedValue(HeroStats h);
    }

    public partial class StatsComparer<T> : StatsComparerBase
    {
        private Func<HeroStats, T> _getStats;

        public StatsComparer(LocalizedString displayName,
                             int spriteIconIndex,
                             Func<HeroStats, T> getStats,
                             bool normalOrder = true,
                             bool canBeBestIfNull = false,
                             float pointsMultiplier = 0) :
                             base(displayName, spriteIconIndex, normalOrder, canBeBestIfNull, pointsMultiplier)
        {
            _getStats = getStats;
        }

        public override string GetValueString(HeroStats h) => _getStats(h).ToString();

        public override string GetMultipliedDetailsValueString(HeroStats h)
        {
            // Only a positive multiplier picks green, so a zero one also gets red.
            string color = _pointsMultipler > 0 ? "green" : "red";
            string value = GetValueString(h);

            LocalizedString ls = new("Default", "DEBRIEF_POINTS_SUBTITLE_MULITPLY");
            ls.AddOrSetParameters(new Dictionary<string, object>
                                    {
                                        { "color", color },
                                        { "value", value },
                                        { "multiplier", _pointsMultipler }
                                    });

            return ls.GetLocalizedString();
        }
        public override string GetMultipliedValueString(HeroStats h)
        {
            // Positive totals get a green tag and a leading plus, negative ones a red tag with
            // their own minus, and zero stays plain: 30 damage taken at -0.1 gives -3 in red.
            float total = GetMultipliedValue(h);
            string num = total.GetSmallNumberAfterCommaString(25f, "0.#");

            if (total > 0)
                num = "<color=green>+" + num + "</color>";
            else if (total < 0)
                num = "<color=red>" + num + "</color>";

            return num;
        }
        public override float GetMultipliedValue(HeroStats h) => MathUtils.MultiplyWithFloat(_getStats(h), _pointsMultipler);

        public override bool IsBest(HeroStats h, IEnumerable<HeroStats> allStats)
        {
            // Max for normal order, Min for reversed ones such as damage taken and deaths. With
            // the int and float comparers here, an empty allStats makes Max or Min throw. Ties
            // make several heroes best: kills 3, 5 and 5 mark both 5s.
            IEnumerable<T> allValuesInCategory = allStats.Select((d) => _getStats(d));
            T best = _normalOrder ? allValuesInCategory.Max() : allValuesInCategory.Min();

            T currentStats = _getStats(h);

            if (!_canBeBestIfNull)
            {
                // When zero may not win, a hero at the default value is never best, even if every
                // hero is at zero.
                if (System.Collections.Generic.Comparer<T>.Default.Compare(currentStats, default) == 0)
                    return false;
            }

            return System.Collections.Generic.Comparer<T>.Default.Compare(currentStats, best) == 0;
        }
    }

    public static class AllStatsComparer
    {
        /// <summary>
        /// Builds a new array on each read, in the order listed.
        /// </summary>
        public static StatsComparerBase[] StatsComparers => new[]
                                                            {
                                                                KillStatsComparer,
                                                                DamageStatsComparer,
                                                                DamageToBossStatsComparer,
                                                                ResuscitateStatsComparer,
                                                                DamageTakenStatsComparer,
                                                                DeathStatsComparer,
                                                                CoinStatsComparer,
                                                                GemsStatsComparer
                                                            };
        /// <summary>
        /// The weights are read from HeroStats once, when this class's static fields are
        /// initialized.
        /// </summary>
        public static StatsComparerBase KillStatsComparer = new StatsComparer<int>(
            new LocalizedString("Default", "DEBRIEF_KILL"),
            4,
            (h) => h.KillCount,
            pointsMultiplier: HeroStats.KillPoints);

        public static StatsComparerBase DamageStatsComparer = new StatsComparer<float>(
            new LocalizedString("Default", "DEBRIEF_DAMAGE"),
            5,
            (h) => h.DamageDealtToEnemies,
            pointsMultiplier: HeroStats.DamagePoints);

        public static StatsComparerBase DamageToBossStatsComparer = new StatsComparer<float>(
            new LocalizedString("Default", "DEBRIEF_DAMAGE_TO_BOSS"),
            6,
            (h) => h.DamageDealtToBoss,
            pointsMultiplier: HeroStats.DamageToBossPoints);

        public static StatsComparerBase ResuscitateStatsComparer = new StatsComparer<float>(
            new LocalizedString("Default", "DEBRIEF_RESUSCITATE"),
            0,
            (h) => h.ReviveOtherCount,
            pointsMultiplier: HeroStats.ResuscitatePoints);

        /// <summary>
        /// Less is better and zero may win, so a hero who took no damage can be best.
        /// </summary>
        public static StatsComparerBase DamageTakenStatsComparer = new StatsComparer<float>(
            new LocalizedString("Default", "DEBRIEF_DAMAGE_TAKEN"),
            1,
            (h) => h.DamageTaken,
            normalOrder: false,
            canBeBestIfNull: true,
            pointsMultiplier: HeroStats.DamageTakenPoints);

        public static StatsComparerBase DeathStatsComparer = new StatsComparer<int>(
            new LocalizedString("Default", "DEBRIEF_DEATH"),
            7,
            (h) => h.DeathCount,
            normalOrder: false,
            canBeBestIfNull: true,
            pointsMultiplier: HeroStats.DeathPoints);

        public static StatsComparerBase CoinStatsComparer = new StatsComparer<int>(
            new LocalizedString("Default", "DEBRIEF_COINS_TAKEN"),
            3,
            (h) => h.CoinTaken,
            pointsMultiplier: HeroStats.CoinTakenPoints);

        /// <summary>
        /// Weight 1 because gem points enter the score as they are, already scaled by the gem
        /// multiplier.
        /// </summary>
        public static StatsComparerBase GemsStatsComparer = new StatsComparer<float>(
            new LocalizedString("Default", "DEBRIEF_GEMS_TAKEN"),
            8,
            (h) => h.GemsPoints,
            pointsMultiplier: 1);
    }
}
