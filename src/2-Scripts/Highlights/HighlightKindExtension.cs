/*
 * Ranks each HighlightKind for HighlightManager's comparisons and gives an optional limit on how
 * many kept highlights of a kind may exist. Any kind not listed throws.
 */
namespace Highlights
{
    public static class HighlightKindExtension
    {
        /// <summary>
        /// ForceKept ranks highest, and automatic candidates never carry that kind, so they never
        /// outrank a forced highlight. Kill, Damage and HeroKilled share 0 and compete only on
        /// points.
        /// </summary>
        public static int GetPriority(this HighlightKind highlightKind)
        {
            switch(highlightKind)
            {
            case HighlightKind.ForceKept:
                return 9999999;
            case HighlightKind.LastHeroKilled:
            case HighlightKind.BossKill:
                return 99999;
            case HighlightKind.CrownChanged:
                return 100;
            case HighlightKind.ObjectiveRoomFailed:
            case HighlightKind.ObjectiveRoomSuccess:
                return 50;
            case HighlightKind.Kill:
            case HighlightKind.Damage:
            case HighlightKind.HeroKilled:
                return 0;
            default:
                throw new NotImplementedEnumException(highlightKind);
            }
        }

        /// <summary>
        /// Null means no per-kind limit. A value of 1 means a new highlight of that kind replaces
        /// the one already kept.
        /// </summary>
        public static int? KeepCount(this HighlightKind highlightKind)
        {
            switch(highlightKind)
            {
            case HighlightKind.LastHeroKilled:
            case HighlightKind.BossKill:
            case HighlightKind.CrownChanged:
                return 1;
            case HighlightKind.ForceKept:
            case HighlightKind.ObjectiveRoomFailed:
            case HighlightKind.ObjectiveRoomSuccess:
            case HighlightKind.Kill:
            case HighlightKind.Damage:
            case HighlightKind.HeroKilled:
                return null;
            default:
                throw new NotImplementedEnumException(highlightKind);
            }
        }
    }
}
