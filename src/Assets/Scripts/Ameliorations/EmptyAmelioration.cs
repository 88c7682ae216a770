/*
 * Upgrade that changes nothing, although ApplyOn still records it on the hero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Empty", menuName = "ScriptableObjects/Ameliorations/Empty")]
public class EmptyAmelioration : HeroAmelioration
{

    protected override void InternalApplyOn(Hero hero)
    {
    }
}
