/*
 * Each coin picked up raises a percentage-base damage bonus on the range weapon by _ratioPerCoin,
 * up to _maximum.
 */
using DG.Tweening;
using Modifiers;
using UnityEngine;

public class DamageWithCoinsModifier : HeroModifier
{
    [SerializeField] private float _ratioPerCoin = 0.05f;
    [SerializeField] private float _maximum = 0.5f;
    private AddPercentageBaseFloatModifier _damageModifier;

    public float RatioPerCoin => _ratioPerCoin;
    public float Maximum => _maximum;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.HeroStats.EventCoin += OnCoinTaken;
        // The modifier is created at 0 so OnCoinTaken can read and raise it.
        _damageModifier = hero.GetRangeWeapon().DamageModifier.AddPercentageBase(0f);
    }

    private void OnCoinTaken()
    {
        var v = _damageModifier.GetValue() + _ratioPerCoin;

        // With the defaults, 10 coins reach 0.5, and the 11th leaves the bonus at 0.5.
        if (v >= _maximum)
            v = _maximum;

        _damageModifier.Set(v);
    }

    public float GetCurrentModifierValue() => _damageModifier.GetValue();

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_hero != null)
            _hero.HeroStats.EventCoin -= OnCoinTaken;

        // Setting the modifier to 0 cancels the bonus while leaving the modifier on the weapon.
        if (_damageModifier != null)
            _damageModifier.Set(0f);
    }

}
