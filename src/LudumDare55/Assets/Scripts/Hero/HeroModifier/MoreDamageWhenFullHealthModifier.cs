/*
 * Adds a percentage-base damage modifier to the range weapon while the health ratio is at or above
 * a threshold, and removes it below that. It checks once at initialization and again on each life
 * change.
 */
using Modifiers;
using UnityEngine;

public class MoreDamageWhenFullHealthModifier : HeroModifier
{
    [SerializeField]
    private float _ratio = 1.25f;

    public float Ratio => _ratio;

    [SerializeField, Tooltip("Put 1f if you really want full health.")]
    private float _healthRatio = 0.8f;
    public float HealthRatio => _healthRatio;

    private Modifier _damageModifier;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        OnLifeChanged();
        hero.Health.OnLifeChanged += (_, __) => OnLifeChanged();
    }

    private void RemoveDamageModifier()
    {
        if (_damageModifier != null)
        {
            _damageModifier.RemoveFromStack();
            _damageModifier = null;
        }
    }

    private void OnLifeChanged()
    {
        if (_hero.Health.GetRatio() >= _healthRatio)
        {
            // The modifier is added only when none is held, so repeated life changes above the
            // threshold never stack it. RemoveDamageModifier clears the field so it can be added
            // again.
            if (_damageModifier == null)
            {
                _damageModifier = _hero.GetRangeWeapon().DamageModifier.AddPercentageBase(_ratio, null, 2);
            }
        }
        else
        {
            RemoveDamageModifier();
        }
    }
}
