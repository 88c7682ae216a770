/*
 * Runs the werewolf's run attack. The boss runs forward and turns toward the nearest target within
 * four times its weapon range, skipping the one it just hit. It attacks when the target is close
 * enough, and that distance shrinks as health falls. A wall hit or a stall turns it, and a hero
 * touching it for over a second also triggers an attack. The weapon's OnAttackFinished event ends
 * the AI, and the handlers added in StartAI are removed in SetFinished.
 */
using System.Collections.Generic;
using UnityEngine;

public class WerewolfRunAttackAI : BossAttackAI<WerewolfBoss>
{
    /// <summary>
    /// Tracks when contact with one hero began, for the one-second contact attack.
    /// </summary>
    private class CollisionHeroInfo
    {
        public GameObject Hero;
        public float CollisionStartTime;
    }

    /// <summary>
    /// Seconds for which the last attacked target is skipped when choosing a target.
    /// </summary>
    [SerializeField] private float _sameTargetNoAgressionTime = 3f;
    [SerializeField] private AudioClip _attackSound;
    [SerializeField] private float _highLifeRangeRatio = 1f;
    [SerializeField] private float _lowLifeRangeRatio = 0.1f;
    [SerializeField] private AudioClip _hitGroundSound;
    [SerializeField] private Transform _vfxSpawnPosition;
    [SerializeField] private GameObject _vfxPrefab;
    [SerializeField] private GameObject _prefabToInstanciateOnAttack;

    /// <summary>
    /// Only the previous collider is remembered, so repeated enters from the same object are
    /// ignored until a different one collides.
    /// </summary>
    private GameObject _lastCollideWith;
    private List<CollisionHeroInfo> _inCollisionWithHeroes;
    private Vector3 _lastPosition;
    private float _lastPositionChangedTime;
    private EnemyTeamTarget _lastAttacked;
    private float _lastAttackedTime;
    private float _lastCollisionWithWallTime;

    protected override void Awake()
    {
        base.Awake();
        _inCollisionWithHeroes = new List<CollisionHeroInfo>();
        _lastCollisionWithWallTime = 0f;
    }

    public override void StartAI()
    {
        base.StartAI();
        _lastPositionChangedTime = Time.time;
        _lastPosition = transform.position;

        // Registered on each start and removed in SetFinished, so handlers are not added twice.
        _boss.AnimationEvents.RegisterKeyTime("Attack", PlayVFX);
        _boss.Weapon.OnAttackFinished += OnAttackEnd;
    }

    protected override void SetFinished()
    {
        base.SetFinished();
        _boss.SetTrailsEnabled(false);

        _boss.AnimationEvents.UnregisterKeyTime("Attack", PlayVFX);
        _boss.Weapon.OnAttackFinished -= OnAttackEnd;
    }

    private void PlayVFX(string obj)
    {
        // Guards against the callback arriving after this component was destroyed.
        if (!this)
        {
            Debug.LogError("Not unregistered ?");
            return;
        }

        if (obj == "PlayVFX")
        {
            if (!_vfxPrefab)
            {
                Debug.LogWarning("No vfx prefab ?");
                return;
            }

            GameObjectFactory.Instantiate(_vfxPrefab,
                _vfxSpawnPosition.position,
                _vfxSpawnPosition.rotation * _vfxPrefab.transform.rotation,
                transform.parent);
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_hitGroundSound, transform.position, volume: .5f);

            Globals.Instance.CameraShaker?.ShakeSmallTransition(1.5f, 0.5f);

            if (_prefabToInstanciateOnAttack)
            {
                GameObjectFactory.Instantiate(
                    _prefabToInstanciateOnAttack,
                    transform.position.WithY(_prefabToInstanciateOnAttack.transform.position.y),
                    transform.rotation,
                    transform.parent
                );
            }
        }
    }

    private void OnAttackEnd()
    {
        // The finished event only ends the attack while this AI is running.
        if (!_running)
        {
            return;
        }
        SetFinished();
    }


    private void OnCollisionEnter(Collision collision)
    {
        GameObject hitGo = collision.gameObject;
        if (hitGo == _lastCollideWith)
        {
            return;
        }

        _lastCollideWith = hitGo;
        if (hitGo.layer != Globals.PropsSlicedLayer)
        {
            if (hitGo.layer == Globals.WallLayer)
            {
                const float delay = 1f;
                // Wall hits within 1 s of the last handled one are ignored. Otherwise the boss
                // turns to the nearest target, or reverses if there is none.
                if (Time.time - _lastCollisionWithWallTime <= delay)
                {
                    return;
                }
                _lastCollisionWithWallTime = Time.time;

                EnemyTeamTarget target = GetCloserAttackableTarget();
                if (target)
                {
                    transform.LookAtWithSameY(target.transform.position);
                }
                else
                {
                    transform.forward *= -1f;
                }
            }
            else if (hitGo.tag == "Hero")
            {
                // OnCollisionExit removes every record for this hero.
                _inCollisionWithHeroes.Add(new CollisionHeroInfo()
                {
                    Hero = hitGo,
                    CollisionStartTime = Time.time
                });
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (!_running)
        {
            return;
        }

        if (collision.gameObject.tag == "Hero")
        {
            if (!_boss.Weapon.CanAttack())
            {
                return;
            }

            // Only heroes recorded by OnCollisionEnter can trigger the contact attack.
            int info = _inCollisionWithHeroes.IndexOf(c => c.Hero == collision.gameObject);
            if (info < 0)
            {
                return;
            }

            CollisionHeroInfo collideWithHero = _inCollisionWithHeroes[info];
            const float delay = 1f;
            // After more than 1 s of contact it attacks and restarts the clock, so a hero staying
            // in contact is hit about once per second when the weapon allows.
            if (Time.time - collideWithHero.CollisionStartTime > delay)
            {
                Debug.Log("Werewolf - Trigger collision attack");
                TriggerAttack(collideWithHero.Hero.GetComponent<EnemyTeamTarget>());
                collideWithHero.CollisionStartTime = Time.time;
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Hero")
        {
            _inCollisionWithHeroes.RemoveAll(c => c.Hero == collision.gameObject);
        }
    }

    private EnemyTeamTarget GetCloserAttackableTarget(float? underDistance = null)
    {
        // Targets come nearest first, so the first one that is not the last attacked and is within
        // underDistance (when given) is returned; null if none qualifies.
        foreach(EnemyTeamTarget enemyTeamTarget in Globals.Instance.GetEnemiesTargetsOrderByDistanceTo(transform.position))
        {
            if (enemyTeamTarget == _lastAttacked)
            {
                continue;
            }

            float distance = transform.GetDistanceWithSameY(enemyTeamTarget.transform);
            if (underDistance != null && distance > underDistance)
            {
                continue;
            }

            return enemyTeamTarget;
        }

        return null;
    }

    private void TriggerAttack(EnemyTeamTarget enemyTarget)
    {
        Debug.Log("Werewolf - Trigger attack");

        _boss.Weapon.FastAttack();
        _boss.SetTrailsEnabled(true);

        _lastAttacked = enemyTarget;
        _lastAttackedTime = Time.time;

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_attackSound);
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        // After _sameTargetNoAgressionTime (3 s) the last attacked target may be chosen again.
        if (Time.time - _lastAttackedTime >= _sameTargetNoAgressionTime)
        {
            _lastAttacked = null;
        }

        bool shouldMove = true;
        ContactWeapon weapon = _boss.Weapon;

        if (weapon.CanAttack())
        {
            EnemyTeamTarget target = GetCloserAttackableTarget(_boss.Weapon.Range * 4);
            if (target)
            {
                transform.LookAtWithSameY(target.transform.position);
                // Distance from the target to the boss, minus the distance from the boss to the
                // weapon's attack center; e.g. 5 - 1.5 = 3.5.
                float distanceAttackTarget = target.transform.GetDistanceWithSameY(_boss.transform.position) - (transform.position - _boss.Weapon.GetAttackCenter()).magnitude;
                float attackRange = _boss.Weapon.Range;
                // The range factor goes from 0.1 at zero health to 1 at full; at half health it is
                // 0.55, so a range of 2 attacks below 1.1.
                float ratio = Mathf.Lerp(_lowLifeRangeRatio, _highLifeRangeRatio, _boss.Health.GetRatio());
                if (distanceAttackTarget < (attackRange * ratio))
                {
                    TriggerAttack(target);
                }
            }
        }

        // No movement while the weapon attacks.
        if (weapon.IsAttacking)
        {
            shouldMove = false;
        }

        if (shouldMove)
        {
            // Movement above 0.01 resets the stall timer. After 0.5 s with no such movement the
            // boss reverses its forward.
            if ((_lastPosition - transform.position).magnitude > 0.01)
            {
                _lastPositionChangedTime = Time.time;
                _lastPosition = transform.position;
            }
            else if (Time.time - _lastPositionChangedTime > 0.5f)
            {
                transform.forward *= -1f;
            }

            _boss.Movable.Move(transform.forward);
        }
    }

    public override bool CanBeInterrupted()
    {
        // The attack can be interrupted only between swings, never while the weapon is attacking.
        return !_boss.Weapon.IsAttacking;
    }

    public override void Interrupt()
    {
        base.Interrupt();
    }
}
