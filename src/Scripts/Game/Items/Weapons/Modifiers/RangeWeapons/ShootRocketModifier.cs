/*
 * On each salvo, with probability _chanceToProc, launches one rocket from the weapon's shoot
 * position at 30 to 60 degrees to a random side of the parent's facing. The rocket's Bullet gets
 * the weapon plus override arguments: no go-through, and fixed speed and acceleration. Its damage
 * is _baseDamage run through the weapon's damage modifiers, and its range is at least
 * RocketRangeMin.
 */
using System;
using UnityEngine;

public class ShootRocketModifier : RangeWeaponModifier
{
    [SerializeField] private GameObject _rocketPrefab;
    [SerializeField] private float _chanceToProc;
    [SerializeField] private float _baseDamage = 5;

    private Projectile.SetWeaponArgs _setWeaponArgs;
    private Modifiers.ModifierStack<float> _damageModifiers;
    private const float RocketRangeMin = 7;

    public float ChanceToProc => _chanceToProc;


    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);

        _damageModifiers = new Modifiers.ModifierStack<float>();
        // Linking makes the weapon's damage modifiers apply to the rocket's base damage.
        _damageModifiers.AddLink((weapon as RangeWeapon).DamageModifier);
        
        _setWeaponArgs = new Projectile.SetWeaponArgs
        {
            GoThroughOverride = 0f,
            RangeOverride = RocketRangeMin,
            SpeedOverride = 1f,
            SpeedAccelerationOverride = 2f,
            DamageOverride = _baseDamage
        };
    }


    public override void OnSalveShoot()
    {
        // Continues when the roll is at most the chance, so a chance of 1 always fires a rocket.
        if((UnityEngine.Random.value) > _chanceToProc) return;

        var sign = UnityEngine.Random.value > 0.5f ? 1 : -1;
        var angle = sign * UnityEngine.Random.Range(30f, 60f);
        var finalAngle = _rangeWeapon.GetParent().transform.rotation.eulerAngles.y + angle;
        var go = GameObjectFactory.Instantiate(_rocketPrefab, _rangeWeapon.GetShootStartPosition(), Quaternion.Euler(0, finalAngle, 0));

        _setWeaponArgs.DamageOverride = _damageModifiers.Compute(_baseDamage);
        // A weapon range of 5 gives the rocket 7; a range of 10 gives 10.
        _setWeaponArgs.RangeOverride = Math.Max(RocketRangeMin, _rangeWeapon.GetRangeModifiedValue());

        go.GetComponent<Bullet>().SetWeapon(_rangeWeapon, _setWeaponArgs);
    }
}
