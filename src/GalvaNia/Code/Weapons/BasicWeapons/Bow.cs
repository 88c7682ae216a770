/*
 * Charge-based ranged weapon. Starting an attack records the time, and releasing it spawns
 * projectiles whose strength depends on how long the charge lasted compared with
 * FullStrengthShootTime.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Weapon that must charge before shooting
/// </summary>
public class Bow : RangeWeapon
{
    #region Fields
    public float FullStrengthShootTime = 1f;

    /// <summary>
    /// Starts at negative infinity, so before any charge the raw ratio is infinite: the capped
    /// strength reads 1 and no perfect shot is possible.
    /// </summary>
    private float _shootTime = float.NegativeInfinity;
    #endregion

    #region Properties
    protected override bool AllowStartShootingEvenIfCantShoot => false;

    protected override bool KeepShootStartedStateWhenDisable => false;

    protected override bool ContinuousAnimation => false;
    #endregion

    private float GetRawStrengthRatio()
    {
        return (Time.time - _shootTime) / FullStrengthShootTime;
    }
    public float GetStrengthRatio(bool capped = true)
    {
        if (IsInPerfectShotRange()) return 1;

        float rawStrengthRatio = GetRawStrengthRatio();

        if (!capped) return rawStrengthRatio;
        return Mathf.Min(1, rawStrengthRatio);
    }
    /// <summary>
    /// A raw ratio strictly between 0.7 and 1.3 counts as perfect. With FullStrengthShootTime 1,
    /// releasing at 0.8 s or at 1.2 s both give strength 1.
    /// </summary>
    public bool IsInPerfectShotRange()
    {
        float rawStrengthRatio = GetRawStrengthRatio();

        float angle = 0.3f;

        return rawStrengthRatio > 1 - angle && rawStrengthRatio < 1 + angle;
    }

    protected override void RangeWeaponInternalStartAttack()
    {
        base.RangeWeaponInternalStartAttack();
        _shootTime = Time.time;
    }
    protected override void RangeWeaponInternalReleaseAttack()
    {
        base.RangeWeaponInternalReleaseAttack();
        InstantiateProjectiles();
    }
    /// <summary>
    /// Full strength gives 0 and half strength gives 0.5, so the ratio falls as the charge grows.
    /// </summary>
    protected override float InternalGetPrecisionAngleRatio()
    {
        return 1f - GetStrengthRatio();
    }
    /// <summary>
    /// The projectile must be an Arrow or the cast throws. It receives the strength and
    /// perfect-shot state as they are at this moment.
    /// </summary>
    protected override void InitializeProjectile(Projectile projectile, bool withModifiers = true, List<Type> excludeModfiers = null, List<Type> includeModifiers = null)
    {
        ((Arrow)projectile).Initialize(GetStrengthRatio(), IsInPerfectShotRange());
    }
}
