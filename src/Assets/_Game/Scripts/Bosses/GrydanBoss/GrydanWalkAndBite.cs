/*
 * Drives a boss attack that walks toward the nearest enemy target and bites once it is close
 * enough. On each fixed update with no bite running, it reuses or looks up the target, steers and
 * accelerates toward it, and then stops and fires a fast bite when in range. The weapon's start
 * event shakes the camera, and its finish event ends the attack, which also halts movement.
 */
using UnityEngine;

public class GrydanWalkAndBite : BossAttackAI<GrydanBoss>
{
    [SerializeField]
    private ContactWeapon _biteWeapon;

    /// <summary>
    /// Cached chase target. It is cleared on each StartAI and looked up again only when it is
    /// missing or destroyed.
    /// </summary>
    private GameObject _target;

    protected override void Awake()
    {
        base.Awake();

        _biteWeapon.Initialize(gameObject);
        _biteWeapon.OnAttackStarted += OnAttackStarted;
        _biteWeapon.OnAttackFinished += OnAttackFinished;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_biteWeapon)
        {
            _biteWeapon.OnAttackStarted -= OnAttackStarted;
            _biteWeapon.OnAttackFinished -= OnAttackFinished;
        }
    }

    private void OnAttackStarted()
    {
        Globals.Instance.CameraShaker?.Shake(_shakeScreenForce, 0.5f, 0f, 0f, "GrydanBiteShake");
    }

    private void OnAttackFinished()
    {
        SetFinished();
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.Accelerator.StopMoving();
    }

    public override void StartAI()
    {
        base.StartAI();

        _target = null;
        _boss.Accelerator.StartMoving(false);
    }

    /// <summary>
    /// Interruption is blocked only while a bite is in progress, so the walk can be cut short.
    /// </summary>
    public override bool CanBeInterrupted()
    {
        return !_biteWeapon.IsAttacking;
    }

    protected override void RunningFixedUpdate()
    {
        base.RunningFixedUpdate();

        if (!_biteWeapon.IsAttacking)
        {
            if (!_target)
                _target = Globals.Instance.GetCloserEnemiesTarget(transform.position)?.gameObject;

            if (_target)
            {
                _boss.Movable.MoveTo(_target);
                _boss.Accelerator.StartMoving(false);

                // Distance is measured with both points at the same height, so only the horizontal
                // gap counts against the weapon range.
                if (_biteWeapon.transform.GetDistanceWithSameY(_target.transform) < _biteWeapon.Range)
                {
                    _boss.Accelerator.StopMoving();
                    _biteWeapon.FastAttack();
                }
            }
        }
    }

    [SerializeField]
    private float _shakeScreenForce = 1;
}
