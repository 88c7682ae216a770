/*
 * Lava barrage triggered by health thresholds. SetParent sets the first threshold one step below
 * max health and hooks the throw animation's key time and end. Each StartAI lowers the threshold
 * by another step, so the attack recurs for every _throwWhenLoseXPercentLife of max health lost.
 * At the key time it plays the sound, shakes the camera and gamepads, and launches _shootCount
 * parabolic projectiles at staggered times toward random points in _throwBounds. The animation end
 * calls SetFinished, which stops any pending launches.
 */
using System;
using UnityEngine;

public class GrydanThrowLava : BossAttackAI<GrydanBoss>
{
    [SerializeField] private float _throwWhenLoseXPercentLife = 0.1f;
    [SerializeField] private int _shootCount = 5;
    [SerializeField] private float _timeToHit = 2f;
    [SerializeField] private float _timeBetweenProjectiles = 0.1f;
    [SerializeField] private Collider _throwBounds;
    [SerializeField] private Transform _startPosition;
    [SerializeField] private GameObject _parabolicProjectilePrefab;
    [SerializeField] private AudioClip _attackSound;
    [SerializeField] private string _animationTriggerName = "ScreamThrowLava";
    [SerializeField] private Transform _lavaPuddleParent;

    private float _nextHealthLimit;

    public override void SetParent(GrydanBoss boss)
    {
        base.SetParent(boss);

        // Starts at max health and is lowered at once, e.g. max 1000 with 0.1 gives a first limit
        // of 900.
        _nextHealthLimit = _boss.Health.GetComputedMaxHealth();

        ComputeNextHealthLimit();

        _boss.AnimationEvents.RegisterKeyTime(_animationTriggerName, OnAnimationKeyTime);
        _boss.AnimationEvents.RegisterEnd(_animationTriggerName, OnAnimationEnd);
    }

    private void OnAnimationEnd()
    {
        SetFinished();
    }

    private void OnAnimationKeyTime(string a)
    {
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_attackSound, transform.position);


        float time = _shootCount * _timeBetweenProjectiles;
        GamepadShakersManager.Instance.ShakeAll(0.25f, 0.25f, time, false);
        Globals.Instance.CameraShaker?.Shake(2f, time + 3f, 1f, 3f, "GrydanThrowLava");

        for (int i = 0; i < _shootCount; i++)
        {
            // Shot i launches after i × interval, e.g. 5 shots at 0.1 s go at 0, 0.1, 0.2, 0.3 and
            // 0.4 s.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _timeBetweenProjectiles * i, () =>
            {
                Vector3 targetPosition = BoundsUtils.GetRandomPosition(_throwBounds.bounds);

                // Projectiles go under _lavaPuddleParent when it is set, otherwise under this
                // object's parent.
                GameObject projectileGO = GameObjectFactory.Instantiate(_parabolicProjectilePrefab, _startPosition.transform.position, Quaternion.identity, _lavaPuddleParent ? _lavaPuddleParent : this.transform.parent);
                // The flight time is jittered by ±0.5 s, e.g. 2 becomes between 1.5 and 2.5.
                float timeToHit = _timeToHit + UnityEngine.Random.Range(-0.5f, 0.5f);
                projectileGO.GetComponent<ParabolicProjectile>().Initialize(targetPosition, timeToHit, _lavaPuddleParent);
            });

        }
    }
    public override bool NeedToBeStarted()
    {
        return _boss.Health.CurrentHealth <= _nextHealthLimit;
    }
    public override int? GetStartPriority()
    {
        return NeedToBeStarted() ? -10 : null;
    }
    private void ComputeNextHealthLimit()
    {
        _nextHealthLimit -= _boss.Health.GetComputedMaxHealth() * _throwWhenLoseXPercentLife;
    }
    public override void StartAI()
    {
        base.StartAI();
        // Lowered by one step per start, so with health 750 and limit 900 the new limit is 800 and
        // the attack stays due.
        ComputeNextHealthLimit();
        _boss.AnimatorWrapper.SetTrigger(_animationTriggerName, true);
    }
    protected override void SetFinished()
    {
        base.SetFinished();
        // Cancels scheduled launches that have not fired when the animation ends.
        StopAllCoroutines();
    }
}
