/*
 * Charge-up range weapon: starting an attack records the time, and progression is the elapsed time
 * over _fullLoadTime divided by the attack-speed factor. While charging, Update grows a range
 * bonus and raises OnIsFullyLoadChanged once progression reaches 1. Releasing sets damage and
 * go-through bonuses from progression, creates the projectiles, then zeroes all three bonuses. The
 * damage and go-through bonuses therefore exist only while those projectiles are created.
 */
using Modifiers;
using System;
using UnityEngine;

public class Sniper : RangeWeapon
{
    [SerializeField] private float _fullLoadTime = 1f;
    [SerializeField] private float _fullDamageToAdd = 2;
    [SerializeField] private float _fullRangeToAdd = 3;
    [SerializeField] private float _fullGoThroughToAdd = 3;


    private float _timeStartShooting;
    private bool _shooting;
    private bool _isFullyLoad;
    /// <summary>
    /// Add entries on the weapon's own stacks; all three sit at 0 outside a charge.
    /// </summary>
    private AddFloatModifier _damageModifier;
    private AddFloatModifier _rangeModifier;
    private AddFloatModifier _goThroughModifier;
    private ModifierStack<float> _loadTimeModifier;
    public Action<bool> OnIsFullyLoadChanged;

    protected override bool ContinuousAnimation => true;
    protected override bool KeepShootStartedStateWhenDisable => false;
    protected override bool AllowStartShootingEvenIfCantShoot => false;
    public bool IsShooting => _shooting;
    public bool IsFullyLoad => _isFullyLoad;



    protected override void Awake()
    {
        base.Awake();

        _shooting = false;
        _isFullyLoad = false;
        _damageModifier = DamageModifier.AddAdd(0f);
        _rangeModifier = RangeModifier.AddAdd(0f);
        _goThroughModifier = GoThroughModifier.AddAdd(0f);

        _loadTimeModifier = new ModifierStack<float>();
        // Computing this stack from 1 applies the attack-speed modifiers, so faster attacks
        // shorten the charge.
        _loadTimeModifier.AddLink(AttackSpeedModifier);
    }


    public override float GetAutoAimRange()
    {
        // Removes the current charge bonus and adds the full one, so the aim range stays at the
        // fully charged value throughout the charge.
        return _fullRangeToAdd - _rangeModifier.GetValue() + GetRangeModifiedValue();
    }


    protected override void RangeWeaponInternalStartAttack()
    {
        base.RangeWeaponInternalStartAttack();

        _timeStartShooting = Time.time;
        _shooting = true;
    }


    private float GetModifiedFullLoadTime()
    {
        // With 1 s and an attack-speed result of 2, the full charge takes 0.5 s.
        return _fullLoadTime/_loadTimeModifier.Compute(1);
    }


    public float GetProgression()
    {
        // Not clamped: holding past full charge gives values above 1, which also reach the camera
        // shake.
        return (Time.time - _timeStartShooting) / (GetModifiedFullLoadTime());
    }


    protected override float GetShakeCameraRatio()
    {
        return GetProgression();
    }


    protected override void StopShooting()
    {
        base.StopShooting();

        // base.StopShooting runs first; the bonuses are applied only if a charge was in progress.
        if (!_shooting) return;

        var loadTime = GetProgression();

        UpdateRangeModifier();

        // Mathf.Lerp clamps progression to 0..1: at 0.5 with the defaults, the shot gets +1
        // damage, +1.5 range and +1.5 go-through.
        _damageModifier.Set(Mathf.Lerp(0, _fullDamageToAdd, loadTime));
        _goThroughModifier.Set(Mathf.Lerp(0, _fullGoThroughToAdd, loadTime));
        InstantiateProjectiles();

        // Reset after firing so the next charge starts without bonuses.
        _damageModifier.Set(0f);
        _rangeModifier.Set(0f);
        _goThroughModifier.Set(0f);

        _shooting = false;
        SetIsFullyLoad(false);
    }


    private void UpdateRangeModifier()
    {
        var loadTime = GetProgression();
        _rangeModifier.Set(Mathf.Lerp(0, _fullRangeToAdd, loadTime));
    }


    protected override void Update()
    {
        base.Update();

        if (_shooting)
        {
            UpdateRangeModifier();

            if (GetProgression() >= 1)
            {
                SetIsFullyLoad(true);
            }
        }
    }


    private void SetIsFullyLoad(bool value)
    {
        // The event fires only on a real change.
        if(value == _isFullyLoad) return;

        _isFullyLoad = value;
        OnIsFullyLoadChanged?.Invoke(value);
    }

    protected override float GetMinibulletRange()
    {
        // Base range plus the full charge bonus, whatever the current charge.
        return GetRangeBaseValue() + _fullRangeToAdd;
    }
}
