/*
 * Fire breath gated by a cooldown. It is due only when not running and more than
 * _timeBetweenThatAttack seconds have passed since the boss started attacks or since this attack
 * last finished. StartAI triggers the start animation, registers the FireScream key time and picks
 * the closest target. At that key time it schedules SetFinished after _duration, plays the sound,
 * shakes the camera and gamepads, restarts the particles and applies its object set. While
 * running, the boss turns toward the target. SetFinished restamps the time, triggers the stop
 * animation, stops the particles and reverts the set.
 */
using UnityEngine;

public class GrydanFireScream : BossAttackAI<GrydanBoss>
{
    [SerializeField] private string _animationStartTriggerName = "StartFireScream";
    /// <summary>
    /// Not serialized, so the stop trigger name is fixed in code.
    /// </summary>
    private string _animationStopTriggerName = "StopFireScream";
    [SerializeField] private ParticleSystemWrapper _fireParticleSystem;
    [SerializeField] private float _duration = 2f;
    [SerializeField] private float _timeBetweenThatAttack = 10f;
    [SerializeField] private GameObjectsActiver _onScreamFire;
    [SerializeField] private AudioClip _attackSound;

    private GameObject _target;
    private float _timeOfLastAttack;

    public override void SetParent(GrydanBoss boss)
    {
        base.SetParent(boss);
        boss.OnStartAttacks += OnStartAttack;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes only if the boss still exists by Unity's null check.
        if (_boss)
        {
            _boss.OnStartAttacks -= OnStartAttack;
        }
    }
    private void OnStartAttack()
    {
        // Stamping here makes the first fire scream wait a full cooldown after attacks begin.
        _timeOfLastAttack = Time.time;
    }
    public override void StartAI()
    {
        base.StartAI();
        _boss.AnimatorWrapper.SetTrigger(_animationStartTriggerName, true);

        _boss.AnimationEvents.RegisterKeyTime("FireScream", OnScreamingStart);

        // Kept as a GameObject, so RunningUpdate stops turning once the target is destroyed.
        _target = Globals.Instance.GetCloserEnemiesTarget(transform.position).gameObject;
    }

    private void OnScreamingStart(string key)
    {
        Debug.Log($"OnScreamingStart: set to finished in {_duration} seconds");
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _duration, () =>
        {
            SetFinished();
        });

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_attackSound, transform.position);
        Globals.Instance.CameraShaker?.Shake(0.5f, _duration + 1f, 0f, 1f, "DragonScreamFire");
        GamepadShakersManager.Instance.ShakeAll(0.25f, 0.25f, _duration, false);
        _fireParticleSystem.Clear();
        _fireParticleSystem.Play();
        _onScreamFire.Apply();
    }
    protected override void SetFinished()
    {
        base.SetFinished();

        // With cooldown 10, finishing at t=30 makes it due again only after t=40.
        _timeOfLastAttack = Time.time;
        _boss.AnimatorWrapper.SetTrigger(_animationStopTriggerName, true);
        _fireParticleSystem.Stop();
        _onScreamFire.Revert();
    }
    private bool CanBeStarted()
    {
        return !this.Running && Time.time - _timeOfLastAttack > _timeBetweenThatAttack;
    }
    public override bool NeedToBeStarted()
    {
        return CanBeStarted();
    }
    public override int? GetStartPriority()
    {
        return CanBeStarted() ? -1 : null;
    }
    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        if (_target)
        {
            _boss.Rotationable.IncrementallyLookAt(_target.transform.position, 45f, Time.deltaTime);
        }
    }
}
