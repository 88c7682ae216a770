/*
 * Multiplies the dash cooldown by a ratio while the hero's health ratio is at or above a
 * threshold. It re-checks on every life change, and once at initialization so the starting health
 * counts.
 */
using UnityEngine;

public class HealthyReduceDashCooldownModifier: HeroModifier
{
    [SerializeField]
    private float _healthRatio = 0.8f;
    public float HealthRatio => _healthRatio;

    [SerializeField]
    private float _reduceRatio = 0.5f;
    public float ReduceRatio => _reduceRatio;

    private Modifiers.Modifier<float> _cooldownModifier;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        OnLifeChanged();
        hero.Health.OnLifeChanged += (_, __) => OnLifeChanged();
    }

    private void OnLifeChanged()
    {
        if (_hero.Health.GetRatio() >= _healthRatio)
        {
            // The null check keeps a single multiplier on the stack however many life changes
            // happen above the threshold.
            if (_cooldownModifier == null)
            {
                _cooldownModifier = _hero.GetDashPower().CooldownModifiers.AddMultiply(_reduceRatio);
            }
        }
        else
        {
            _cooldownModifier?.RemoveFromStack();
            _cooldownModifier = null;
        }
    }
}
