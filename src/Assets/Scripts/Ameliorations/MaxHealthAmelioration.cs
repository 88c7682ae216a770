/*
 * Adds a base-percentage max health modifier, 0.25 by default, at priority 1 on the hero's Health
 * component.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "MaxHealth", menuName = "ScriptableObjects/Ameliorations/MaxHealth")]
public class MaxHealthAmelioration : HeroAmelioration
{
    [SerializeField] private float _ratio = 0.25f;
    public float Ratio => _ratio;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.GetComponent<Health>().MaxHealthModifiers.AddPercentageBase(_ratio, priority: 1);
    }
}
