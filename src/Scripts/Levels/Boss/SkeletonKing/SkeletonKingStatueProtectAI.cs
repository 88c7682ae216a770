/*
 * Runs a protection phase for the skeleton king. It starts each time the boss's health ratio drops
 * below the next threshold. The boss runs to a protection point on the nav mesh, snaps into place,
 * becomes immune and crouches, and activates that round's statues. From then on it heals once per
 * second and summons balanced waves of enemies. The phase ends when every chosen statue is
 * destroyed. Rounds are used from the front of _lifeRatioStatues, one per start. Only after the
 * last round has been used is the boss's minimal health set to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkeletonKingStatueProtectAI : BossAttackAI<SkeletonKingBoss>
{
    /// <summary>
    /// One protection round: the health ratio that triggers it, its statues, the enemies summoned
    /// per wave and the seconds between waves.
    /// </summary>
    [Serializable]
    private class LifeRatioStatues
    {
        public float HealthRatio;
        public SkeletonKingStatue[] Statues;
        public float InvocationCount = 5;
        public float InvocationMaxTime = 5;
    }

    [SerializeField] private string _crouchAnimationParameterName = "Crouch";
    /// <summary>
    /// Only the first entry is tested and it is removed once started, so rounds are used front to
    /// back.
    /// </summary>
    [SerializeField] private List<LifeRatioStatues> _lifeRatioStatues;
    private LifeRatioStatues _chosenStatues;
    [SerializeField] private GameObject _invocationVFX;
    [SerializeField] private GameObject _invocationPrefab;
    [SerializeField] private float _healPerSecond = 1;
    [SerializeField] private GameObject _protectionPosition;
    [SerializeField] private float _runToProtectMoveSpeed = 1f;
    private bool _isProtected;
    [SerializeField] private GameObject _imuneVFX;
    [SerializeField] private GameObject _healVFXPrefab;
    private float _invocationTime;
    private float _healTime;
    /// <summary>
    /// Converts the round's InvocationCount into the whole number of enemies summoned in each wave.
    /// </summary>
    private EnemyLevelBalancer _levelBalancer = new EnemyLevelBalancer();

    [Header("Sounds")]
    [SerializeField] private AudioClip _healSound;
    [SerializeField] private AudioClip _invocationSound;
    [SerializeField] private AudioClip _finishedSound;

    protected override void Awake()
    {
        base.Awake();

        // Heal per second is balanced once, at Awake, and the balanced value is kept for every
        // round.
        _healPerSecond = GlobalSettings.BalanceBossHealth(_healPerSecond) ;
    }

    public override void StartAI()
    {
        base.StartAI();

        _isProtected = false;
        // With no rounds left, it logs and returns before picking statues or enabling the nav mesh
        // agent.
        if (!_lifeRatioStatues.Any())
        {
            Debug.LogError("No statue left !");
            return;
        }

        _chosenStatues = _lifeRatioStatues.First();
        // Removing the entry makes NeedToBeStarted test the next round's threshold from now on.
        _lifeRatioStatues.RemoveAt(0);

        foreach (SkeletonKingStatue statue in _chosenStatues.Statues)
        {
            statue.gameObject.SetActive(true);
        }

        _boss.SetNavMeshAgentEnabled(true);
        _boss.Movable.Speed = _runToProtectMoveSpeed;
    }

    protected override void SetFinished()
    {
        base.SetFinished();
        _boss.AnimatorWrapper.SetBool(_crouchAnimationParameterName, false);
        // Removes the immunity that SetProtected added under the "SkeletonStatue" key.
        _boss.Health.ImuneModifier.RemoveAll("SkeletonStatue");
        _imuneVFX.SetActive(false);

        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_finishedSound, transform.position);

        if (!_lifeRatioStatues.Any())
        {
            _boss.Health.SetMinimalHealth(0);
        }
        _boss.SetNavMeshAgentEnabled(false);
    }

    private void SetProtected()
    {
        transform.position = _protectionPosition.transform.position;
        // Faces the last statue of the round once in position.
        _boss.Rotationable.LookAt(_chosenStatues.Statues.Last().transform.position);
        _boss.AnimatorWrapper.SetBool(_crouchAnimationParameterName, true);
        foreach (SkeletonKingStatue statue in _chosenStatues.Statues)
        {
            statue.Activate(_boss);
        }
        _boss.Health.ImuneModifier.AddSet(true, "SkeletonStatue");
        _imuneVFX.SetActive(true);
        // Starting at the max interval means the first UpdateProtected frame already passes the
        // check and summons a wave at once.
        _invocationTime = _chosenStatues.InvocationMaxTime;
        _isProtected = true;
    }

    private void UpdateProtected()
    {
        _healTime += Time.deltaTime;
        // Heals in one-second ticks; each tick adds _healPerSecond, and the sound and VFX play
        // only when AddLife returns a positive value.
        const float healTiks = 1f;
        if (_healTime > healTiks)
        {
            _healTime = 0f;
            if(_boss.Health.AddLife(healTiks * _healPerSecond) > 0)
            {
                Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_healSound, transform.position);
                GameObjectFactory.Instantiate(_healVFXPrefab, transform.position, Quaternion.identity, transform);
            }
        }

        _invocationTime += Time.deltaTime;
        if (_invocationTime > _chosenStatues.InvocationMaxTime)
        {
            _invocationTime = 0;
            MapGenerator.RoomInfo roomInfo = GetComponentInParent<MapGenerator.RoomInfo>();
            int invocationCount = _levelBalancer.BalanceLevel( _chosenStatues.InvocationCount );

            // The VFX marker is destroyed after 2 s, and the enemy appears at that same spot after
            // the same delay.
            float vfxSpawnDelay = 2f;
            for (int i = 0; i < invocationCount; i++)
            {
                // invocationPosition is declared inside the loop, so each delayed spawn captures
                // its own position.
                Vector3 invocationPosition = _boss.transform.position + RandomUtils.InRadius(1f, 1.5f).ToVector3WithY0();
                GameObjectFactory.Destroy(GameObjectFactory.Instantiate(_invocationVFX, invocationPosition, Quaternion.identity, roomInfo.transform), vfxSpawnDelay);

                CoroutineUtils.StartCoroutineDoAfterXSec(this, vfxSpawnDelay, () =>
                {
                    GameObjectFactory.Instantiate(_invocationPrefab, invocationPosition, Quaternion.identity, roomInfo.transform).GetComponent<Enemy>().WakeUp();
                });
            }
            // One invocation sound per wave, played when the enemies appear rather than once per
            // enemy.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, vfxSpawnDelay, () =>
            {
                Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_invocationSound, transform.position);
            });
        }

        // Destroyed statues compare equal to null, so the phase ends when all are gone; an empty
        // statue array ends it on the first protected frame.
        if (_chosenStatues.Statues.All(s => !s))
        {
            SetFinished();
        }
    }

    private void UpdateRunToProtected()
    {
        _boss.SetNavMeshAgentDestination(_protectionPosition.transform.position.WithY(0));
        _boss.Movable.UpdateAnimatorVariables(_boss.GetNavMeshAgentVelocity());
        _boss.Rotationable.LookAt(_protectionPosition.transform.position);

        // Arrival counts at 0.2 units of horizontal distance, and SetProtected then snaps to the
        // exact point.
        const float ends = .2f;
        if (_boss.transform.GetDistanceWithSameY(_protectionPosition.transform) <= ends)
        {
            _boss.SetNavMeshAgentEnabled(false);
            _boss.ShakeGamepadSpecialPhase();
            Globals.Instance.CameraShaker?.Shake(2f, 1f, .5f, .5f);
            SetProtected();
        }
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();
        if (!_isProtected)
        {
            UpdateRunToProtected();
        }
        else
        {
            UpdateProtected();
        }
    }

    public override int? GetStartPriority()
    {
        return null;
    }

    public override bool NeedToBeStarted()
    {
        if (!_lifeRatioStatues.Any())
        {
            return false;
        }

        // Strictly below: with a threshold of 0.5, a ratio of exactly 0.5 does not start the
        // phase.
        return _boss.Health.GetRatio() < _lifeRatioStatues.First().HealthRatio;
    }
}
