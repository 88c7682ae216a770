/*
 * Attaches a projectile modifier instanciator to a continuous gun that has attack speed
 * acceleration. The instanciator stays off until a salvo is fired at full attack speed, and turns
 * off again when shooting stops.
 */
using UnityEngine;

public class ProjectileModifierOnFullAttackSpeedModifier: HeroModifier
{
    [SerializeField]
    private ProjectileModifierInstanciator _instanciator;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        // Any other weapon gets an error log, and this component destroys itself without
        // subscribing any handler.
        if (hero.GetRangeWeapon() is not ContinuousGun haveAttackSpeedAcceleration
            || !haveAttackSpeedAcceleration.HaveAttackSpeedAcceleration)
        {
            Debug.LogError("Can't have thunder on a weapon that can't have attack speed upgrade or that is not a continuous weapon");
            Destroy(this);
            return;
        }

        _instanciator.IsEnabled = false;
        haveAttackSpeedAcceleration.AddProjectileModifierInstanciator(_instanciator, true);
        haveAttackSpeedAcceleration.OnInstanciatedProjectileSalve += OnShooted;
        haveAttackSpeedAcceleration.OnContinuousStopShooting += OnStopShooting;
    }

    private void OnShooted(RangeWeapon weapon)
    {
        if (_instanciator.IsEnabled)
        {
            return;
        }
        RangeWeapon continuousGun = _hero.GetRangeWeapon();
        var currentAttackSpeed = continuousGun.GetCurrentAttackSpeedModifiedValue();
        var maxAttackSpeed = continuousGun.GetAttackSpeedModifiedValue();
        // Once the instanciator is enabled, the early return skips this check until OnStopShooting
        // turns it off.
        if (currentAttackSpeed >= maxAttackSpeed)
        {
            _instanciator.IsEnabled = true;
        }
    }

    private void OnStopShooting()
    {
        _instanciator.IsEnabled = false;
    }
}
