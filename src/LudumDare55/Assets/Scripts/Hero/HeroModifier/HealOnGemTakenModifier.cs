/*
 * Heals the hero a fixed amount on every gem-points event, whatever number of points it carries.
 */
using UnityEngine;

public class HealOnGemTakenModifier : HeroModifier
{
    [SerializeField]
    private float _amount = 10;

    public float Amount => _amount;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.HeroStats.EventEarnGemsPoints += OnGemPoints;
    }

    private void OnGemPoints(float a)
    {
        _hero.Health.AddLife(_amount);
    }
}
