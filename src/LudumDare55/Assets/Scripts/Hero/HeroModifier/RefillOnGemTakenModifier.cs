/*
 * Refills a share of the range weapon's max munition on every gem-points event.
 */
using UnityEngine;

public class RefillOnGemTakenModifier: HeroModifier
{
    [SerializeField]
    private float _ammoRefillRatio = 0.1f;

    public float AmmoRefillRatio => _ammoRefillRatio;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.HeroStats.EventEarnGemsPoints += OnGemPoints;
    }

    private void OnGemPoints(float obj)
    {
        RangeWeapon weapon = _hero.GetRangeWeapon();
        // The amount is rounded up: a max of 25 with a ratio of 0.1 gives 2.5, which refills 3.
        int refillAmmount = Mathf.CeilToInt(weapon.GetMunitionMaxModifiedValue() * _ammoRefillRatio);
            weapon.RefillMunition(refillAmmount);
    }
}
