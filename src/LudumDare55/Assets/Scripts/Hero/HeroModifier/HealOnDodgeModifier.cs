/*
 * Heals the hero by a fixed amount each time immunity absorbs damage, but only while the dash
 * power is active, so other immunity sources give nothing.
 */
using UnityEngine;

public class HealOnDodgeModifier: HeroModifier
{
    [SerializeField]
    private float _healAmount = 0.5f;
    public float HealAmount => _healAmount;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.Health.OnImmunityDamagesDodged += OnImmunityDamagesDodged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes only if the Health component still exists at destruction.
        if (_hero.Health)
        {
            _hero.Health.OnImmunityDamagesDodged -= OnImmunityDamagesDodged;
        }
    }

    private void OnImmunityDamagesDodged(Health health, Component component, float amount)
    {
        if (_hero.GetDashPower().IsActive)
        {
            health.AddLife(_healAmount);
        }
    }
}
