/*
 * Maps the two teams to their opponent, physics layer, tag and projectile layer. Every switch
 * throws NotImplementedEnumException for any value other than Hero or Enemy, so adding a Team
 * member means extending each switch. The "Other" helpers resolve the opponent through
 * GetOtherTeam first.
 */
using UnityEngine;

public static class TeamExtension
{
    public static Team GetOtherTeam(this Team team) => team switch
    {
        (Team.Hero) => (Team.Enemy),
        (Team.Enemy) => (Team.Hero),
        _ => throw new NotImplementedEnumException(team)
    };


    public static int GetTeamLayer(this Team team) => team switch
    {
        (Team.Hero) => (Globals.HeroLayer),
        (Team.Enemy) => Globals.EnemyLayer,
        _ => throw new NotImplementedEnumException(team)
    };

    public static int GetOtherTeamLayer(this Team team) => team.GetOtherTeam().GetTeamLayer();

    public static string GetTeamTag(this Team team) => team switch
    {
        (Team.Hero) => ("Hero"),
        (Team.Enemy) => "Enemy",
        _ => throw new NotImplementedEnumException(team)
    };

    public static string GetOtherTeamTag(this Team team) => team.GetOtherTeam().GetTeamTag();

    public static int GetProjectileLayer(this Team team) => team switch
    {
        (Team.Hero) => (Globals.ProjectileHeroLayer),
        (Team.Enemy) => (Globals.ProjectileEnemyLayer),
        _ => throw new NotImplementedEnumException(team)
    };
}
