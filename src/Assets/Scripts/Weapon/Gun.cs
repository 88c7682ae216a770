/*
 * A range weapon that fires at an animation key time. _state moves from None to Started when an
 * attack begins, then to ProjectileShooted when the key fires, and back to None on stop. A release
 * is accepted only from None or ProjectileShooted. While _wantToShoot stays set, Update restarts
 * attacks, optionally after a short gap.
 */
using System;
using UnityEngine;

public class Gun : RangeWeapon
{
    protected override bool AllowStartShootingEvenIfCantShoot => false;

    protected override bool KeepShootStartedStateWhenDisable => true;
    protected override bool ContinuousAnimation => false;

    [NonSerialized] private State _state;
    /// <summary>
    /// Adds a short wait after each spawn before Update may start the next automatic attack.
    /// </summary>
    [Tooltip("To add time between automatic animations start. To let the time for the player to release click between two shots."), SerializeField]
    private bool _addAutomaticShootOffsetTime;
    [SerializeField, ReadOnlyField] private bool _wantToShoot;
    private float _lastInstanciateProjectileTime;

    public override void Initialize(GameObject parent)
    {
        base.Initialize(parent);
        this._lastInstanciateProjectileTime = 0;
        if (_animator == null || _animationStateEventManager == null)
        {
            Debug.LogWarning("No animator/animationStateEventManager. Gun only work with animation cause it shoots bullets at the end of it.");
        }
        _state = State.None;
        _wantToShoot = false;
    }

    protected override void OnAnimationKeyTime()
    {
        base.OnAnimationKeyTime();
        // Key times reaching an inactive gun spawn nothing and leave the state unchanged.
        if (!IsActive)
        {
            return;
        }
        _lastInstanciateProjectileTime = Time.time;
        InstantiateProjectiles();
        _state = State.ProjectileShooted;
    }

    protected override void RangeWeaponInternalStartAttack()
    {
        base.RangeWeaponInternalStartAttack();
        _state = State.Started;
    }

    public override void StartAttack()
    {
        base.StartAttack();
        _wantToShoot = true;
        // A new press clears any pending release request inherited from the base.
        _wantRelease = false;
    }

    public override void ReleaseAttack()
    {
        base.ReleaseAttack();
        _wantToShoot = false;
    }

    /// <summary>
    /// Refusing a release while in Started keeps the shot from being cut off before its projectile
    /// spawns.
    /// </summary>
    protected override bool CanReleaseAttack()
    {
        return _state == State.ProjectileShooted ||
               _state == State.None;
    }

    protected override void StopShooting()
    {
        base.StopShooting();
        _state = State.None;
    }

    protected override void Update()
    {
        base.Update();
        if (_wantToShoot && CanAttack() && !_animationOnGoing)
        {
            if (!_addAutomaticShootOffsetTime)
            {
                StartAttack();
                return;
            }

            //  Animation times are reaaally inacurate
            float currentTime = Time.time - _lastInstanciateProjectileTime;
            // The wait is 5% of GetAnimationDurationTime, so a duration of 2 gives 0.1.
            float waitingTime = GetAnimationDurationTime() * 0.05f;
            if (currentTime > waitingTime)
            {
                StartAttack();
            }
        }
    }

    private enum State {
        None,
        Started,
        ProjectileShooted,
    }
}
