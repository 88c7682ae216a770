/*
 * Base for ameliorations that act on the hero's weapon, cast to `RangeWeapon`; the cast throws if
 * it is another weapon type.
 */
using UnityEngine;

public abstract class RangeWeaponAmelioration : HeroAmelioration
{
    protected override sealed void InternalApplyOn(Hero hero)
    {
        RangeWeapon rangeWeapon = (RangeWeapon)hero.GetWeapon();
        InternalApplyOnRangeWeapon(hero, rangeWeapon);
    }
    protected abstract void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon);
}
