/*
 * Boss attack that rolls in a straight line toward one of several preset points, staying immune
 * and dropping prefabs behind it. Each start picks a random point other than the previous one. The
 * roll ends when the distance to that point stops shrinking or nearly reaches zero.
 */
using Modifiers;
using System.Linq;
using UnityEngine;

public class PlagueDoctorRollAI : BossAttackAI<PlagueDoctor>
{
    [SerializeField]
    private string _rollAnimationName = "Roll";
    [SerializeField]
    private Transform[] _targets;
    [SerializeField]
    private ParticleSystemWrapper _particles;
    [SerializeField]
    private GameObject _toDropPrefab;
    [SerializeField]
    private float _dropRate = 10;
    [SerializeField]
    private AudioClip _rollSound;

    private float _lastDropTime;

    private Transform _selectedTarget;
    private float _lastDistance;

    public override void SetParent(PlagueDoctor plagueDoctor)
    {
        base.SetParent(plagueDoctor);
    }

    public override void StartAI()
    {
        base.StartAI();

        // Excluding the previous point makes consecutive rolls go to different points whenever
        // more than one point is set.
        _selectedTarget = _targets.Where(t => t != _selectedTarget).TakeOneRandom();
        // A large starting value, so the first fixed update never counts as moving away.
        _lastDistance = 999999;
        _boss.Rotationable.LookAt(_selectedTarget.position);

        _boss.AnimatorWrapper.SetBool(_rollAnimationName, true);

        if (_particles)
            _particles.Play();

        // Set far in the past, so the first update drops a prefab immediately.
        _lastDropTime = -100;

        _boss.Health.ImuneModifier.AddSet(true, "RollAI");

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_rollSound, transform.position);
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.AnimatorWrapper.SetBool(_rollAnimationName, false);

        if (_particles)
            _particles.Stop();

        _boss.Health.ImuneModifier.RemoveAll("RollAI");
    }

    protected override void RunningFixedUpdate()
    {
        base.RunningFixedUpdate();

        var distance = (transform.position - _selectedTarget.position).magnitude;

        // A growing distance means the boss has passed the point, which ends the roll instead of
        // turning back.
        if (distance > _lastDistance || distance <= 0.01f)
        {
            SetFinished();
            return;
        }

        _boss.Movable.Move(transform.forward);

        _lastDistance = distance;
    }

    public override int? GetStartPriority()
    {
        if (_boss.LastAttack != this)
            return -1;

        return 0;
    }

    public override bool CanBeInterrupted()
    {
        return true;//to protect player
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        // With the default rate of 10, drops are spaced at least 0.1 seconds apart.
        if (_toDropPrefab && Time.time - _lastDropTime > 1f / _dropRate)
        {
            _lastDropTime = Time.time;

            GameObjectFactory.Instantiate(_toDropPrefab, transform.position, transform.rotation, transform.parent);
        }
    }
}
