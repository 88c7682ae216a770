/*
 * Names the kinds of highlight as plain enum values, numbered from zero in the order declared.
 */
namespace Highlights
{
    public enum HighlightKind
    {
        ForceKept,
        LastHeroKilled,
        BossKill,
        CrownChanged,
        ObjectiveRoomFailed,
        ObjectiveRoomSuccess,
        Kill,
        Damage,
        HeroKilled
    }
}
