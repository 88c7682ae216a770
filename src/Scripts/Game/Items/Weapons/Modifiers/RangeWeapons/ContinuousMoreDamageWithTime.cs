/*
 * Ramps up a continuous gun's damage for as long as it keeps firing. Initialize subscribes to the
 * gun's start and stop events and adds one percentage-base damage entry at 0. Both events reset
 * that entry to 0, and while shooting, Update raises it by _ratioIncreaseSpeed per second, capped
 * at _maxRatio.
 */
using Modifiers;
using UnityEngine;

public class ContinuousMoreDamageWithTime : RangeWeaponModifier
{
    [SerializeField] private float _ratioIncreaseSpeed = 1f;
    [SerializeField] private float _maxRatio = 3f;

    private bool _shooting;
    private AddPercentageBaseFloatModifier _damageModifier;

    public float RatioIncreaseSpeed => _ratioIncreaseSpeed;
    public float MaxRatio => _maxRatio;

    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);

        if (weapon is ContinuousGun gun)
        {
            gun.OnContinuousStartShooting += OnStartShooting;
            gun.OnContinuousStopShooting += OnStopShooting;
            // A weapon that is not a ContinuousGun gets no entry and no events, so _shooting never
            // becomes true for it.
            _damageModifier = gun.DamageModifier.AddPercentageBase(0f);
        }
        else
        {
            Debug.LogError($"Can't apply on {weapon.GetType()}");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_weapon is ContinuousGun gun)
        {
            gun.OnContinuousStartShooting -= OnStartShooting;
            gun.OnContinuousStopShooting -= OnStopShooting;
        }
    }


    private void OnStopShooting()
    {
        _damageModifier.Set(0f);
        _shooting = false;
    }


    private void OnStartShooting()
    {
        _damageModifier.Set(0f);
        _shooting = true;
    }


    private void Update()
    {
        if (_shooting)
        {
            var ratio = _damageModifier.GetValue();
            // With the defaults, the value is 2 after two seconds of firing and stays at 3 from
            // the third second on.
            ratio += _ratioIncreaseSpeed * Time.deltaTime;
            if (ratio >= _maxRatio)
            {
                ratio = _maxRatio;
            }
            _damageModifier.Set(ratio);
        }
    }
}
