/*
 * Adds 2 to the distance modifier stack of the hero's EnemyTeamTarget component each time it is
 * applied.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "LessAggro", menuName = "ScriptableObjects/Ameliorations/LessAggro")]
public class LessAggroAmelioration : HeroAmelioration
{
    protected override void InternalApplyOn(Hero hero)
    {
        hero.GetComponent<EnemyTeamTarget>().DistanceModifierStack.AddAdd(2);
    }
}
