/*
 * Multiplies the dash cooldown by _reduceRatio while the range weapon's ammo is at its modified
 * maximum. The multiplier is removed once ammo drops below that maximum.
 */
using Modifiers;
using UnityEngine;

public class FullAmmoReduceDashCooldownModifier : HeroModifier
{
    [SerializeField] private float _reduceRatio = 0.5f;
    private Modifier<float> _cooldownModifier;

    public float ReduceRatio => _reduceRatio;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        // Checks once right away, so a full magazine applies the reduction without waiting for an
        // ammo change.
        OnAmmoChanged();
        hero.GetRangeWeapon().OnAmmoCountChanged += (_, __) => OnAmmoChanged();
    }

    void OnAmmoChanged()
    {
        if(_hero.GetRangeWeapon().CurrentMunition >= _hero.GetRangeWeapon().GetMunitionMaxModifiedValue())
        {
            // The null check prevents stacking a second multiplier on repeated full-ammo
            // notifications.
            if (_cooldownModifier == null)
                _cooldownModifier = _hero.GetDashPower().CooldownModifiers.AddMultiply(_reduceRatio);
        }
        else
        {
            _cooldownModifier?.RemoveFromStack();
            _cooldownModifier = null;
        }
    }
}
