/*
 * Raises the hero's maximum dash uses and refills them.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "DashUsage", menuName = "ScriptableObjects/Ameliorations/DashUsage")]
public class AddDashUsageAmelioration : HeroAmelioration
{
    [SerializeField] private int _count = 2;
    public int Count => _count;

    protected override void InternalApplyOn(Hero hero)
    {
        DashPower dashPower = hero.GetDashPower();
        dashPower.MaxUsageCountModifiers.AddAdd(_count);
        // Refills to the new maximum: with a maximum of 1 and the default count of 2, usage is set
        // to 3.
        dashPower.SetUsageCount(dashPower.GetModifiedMaxUsageCount());
    }
}
