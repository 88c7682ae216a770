/*
 * Drives an enemy's sleep and wake state, its movement through either a NavMeshAgent or a Movable,
 * and its death cleanup. Awake caches sibling components and subscribes to Health events, and
 * Start reads the room the enemy was placed under. Damage to the enemy or to its colored shield
 * calls WakeUp, which reparents the enemy, fires OnWakeUp and spreads waking to nearby enemies.
 * While awake, Update repeats that spread on a timer and feeds the current velocity to the
 * Movable's animator variables. Movement methods prefer the NavMeshAgent when present and
 * otherwise fall back to the Movable.
 */
using System;
using System.Linq;
using DG.Tweening;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour, IAnimatorDetainer, IHaveColorInfo, IHaveColorInfoData {

	/// <summary>
	/// Radius of the overlap sphere used to find sleeping enemies to wake.
	/// </summary>
	private const float WakeUpOtherRadius = 1.25f;

	/// <summary>
	/// Seconds between repeated wake-spreading passes while awake.
	/// </summary>
	private const float TimeBetweenWakeupOther = 0.5f;

	#region Variables
	[Header("Inspector variables")]
	[SerializeField] private float _maxSpeed = 1f;
	[SerializeField] private bool _canBeAwake = true;
    [SerializeField] private bool _wakeWhenDamaged = true;
    [SerializeField] private bool _wakeOthers = true;
	[SerializeField, Tooltip("If true, if it is awake some action will be forbidden like tp, or heal in isolation...")] private bool _forbidSomeActionIfAwake = true;
	[SerializeField] private AnimatorWrapper _animator;
	[SerializeField] private EPOOutline.Outlinable _outlinable;
    [SerializeField, ReadOnlyField] private bool _awake;
	/// <summary>
	/// Accumulates time toward the next wake-spreading pass; Awake seeds it randomly in [0, 0.5) so
	/// enemies that wake together do not all query physics on the same frame.
	/// </summary>
	[SerializeField, ReadOnlyField] private float _wakeupArroundTime;
	[SerializeField] private bool _stayOnOriginalRoom;
	[SerializeField, ReadOnlyField] private MapGenerator.RoomInfo _originalRoom;
	[SerializeField] private bool _isImportantEnemy;

	private NavMeshAgent _navMeshAgent;
	private Movable _movable;
	private Rotationable _rotationable;
	private ColorInfo _colorInfo;
	private float _lastSetTargetTime;
	private ColoredShield _coloredShield;
	private Health _health;
	#endregion

	public float MaxSpeed => _maxSpeed;

	public bool DoesForbidSomeActionIfAwake => _forbidSomeActionIfAwake;

	public NavMeshAgent NavMeshAgent => _navMeshAgent;

	public Movable Movable => _movable;

	public Rotationable Rotationable => _rotationable;

	public bool IsAwake => _awake;

	public event Action OnWakeUp;
	public ColoredShield ColoredShield => _coloredShield;
	public Health Health => _health;

	private static readonly ProfilerMarker _profileUpdate = new ProfilerMarker("Enemy.Update");
	private static readonly ProfilerMarker _profileWakeupArround = new ProfilerMarker("Enemy.WakeupArround");
	private static readonly ProfilerMarker _profileAnimatorSpeed = new ProfilerMarker("Enemy.AnimatorSpeed");

	#region Init
	private void Awake() {
        _health = GetComponent<Health>();
        _health.OnLifeRemoved += OnLifeRemoved;
		_health.OnLastLifeRemoved += OnLastLifeRemoved;
        _navMeshAgent = GetComponent<NavMeshAgent>();
        _movable = GetComponent<Movable>();
        _rotationable = GetComponent<Rotationable>();
        _colorInfo = GetComponent<ColorInfo>();

        // Must run after _colorInfo is fetched, since it reads its colors for the outline.
        SetImportantEnemy(_isImportantEnemy);

		_wakeupArroundTime = UnityEngine.Random.Range(0f, TimeBetweenWakeupOther);

		_coloredShield = GetComponentInChildren<ColoredShield>(true);
        if (_coloredShield) {
			Debug.Log($"({name}) Found colored shield.");
			// Only the first shield life loss wakes the enemy, because the handler removes itself.
			_coloredShield.Health.OnLifeRemoved += OnColoredShieldDamaged;
        }

        if (TryGetComponent(out Collider col) && !col.isTrigger) {
			Debug.LogWarning("Trigger is not on. That enemy could push you outside the level.");
		}
    }
	private void OnColoredShieldDamaged(Health a, Health.TakeDamageEventArgs __) {
		WakeUp();
		_coloredShield.Health.OnLifeRemoved -= OnColoredShieldDamaged;
	}

	private void Start() {
		UpdateSpeed();

		_originalRoom = GetComponentInParent<MapGenerator.RoomInfo>();
		if (_stayOnOriginalRoom && !_originalRoom) {
			Debug.LogWarning($"({gameObject.name}) Want to stay on original room, but there is no original room");
		}
	}

	private void OnDestroy() {
        if (_coloredShield && _coloredShield.Health) {
			_coloredShield.Health.OnLifeRemoved -= OnColoredShieldDamaged;
		}
	}

	private void SetSpeed(float speed) {
        // When no Movable is found, movable is null, so the agent below gets the raw speed instead
        // of the Movable's modified value.
        if (TryGetComponent(out Movable movable)) {
			movable.Speed = speed;
        }
        if (_navMeshAgent) {
			_navMeshAgent.speed = movable ? movable.GetSpeedModifiedValue() : speed;
		}
	}

	private void UpdateSpeed() {
		SetSpeed(_maxSpeed);
	}
	/// <summary>
	/// Stores the new maximum and pushes it straight to the Movable and the agent.
	/// </summary>
	public void SetMaxSpeed(float speed) {
		_maxSpeed = speed;
		UpdateSpeed();
	}
	#endregion

	#region Death
	private bool _exploded;

	/// <summary>
	/// _exploded is set only when an Explosable exists, so enemies without one can call this any
	/// number of times, and those with one explode and are marked dead once.
	/// </summary>
	public void ExplodeIfPossible() {
        if (_exploded) {
			return;
        }

        if (TryGetComponent(out Explosable explosable)) {
			_exploded = true;
			explosable.Explode();

            _health.SetDead(this);
        }
    }

	/// <summary>
	/// On the final life, explodes if possible, then removes the animator wrapper, its Animator and
	/// any footstep player so the body stops animating and making sounds.
	/// </summary>
	private void OnLastLifeRemoved(Health a, Component __) {
        ExplodeIfPossible();

		if (_animator) {
			GameObjectFactory.Destroy(_animator);
            GameObjectFactory.Destroy(_animator.Animator);
        }

		if (TryGetComponent(out FootstepPlayer footstepPlayer)) {
            GameObjectFactory.Destroy(footstepPlayer);
        }
	}

    private void OnLifeRemoved(Health a, Health.TakeDamageEventArgs _) {
        if (_wakeWhenDamaged) {
            WakeUp(true);
		}
    }
    #endregion

    #region Wakeup
    /// <summary>
    /// Returns early if already awake, which also stops waking from bouncing back and forth between
    /// neighbors. force bypasses _canBeAwake but not the already-awake check.
    /// </summary>
    public void WakeUp(bool wakeOther = true, bool force = false) {
        if (_awake) {
			return;
        }
		if (!force && !_canBeAwake) {
			return;
        }

		_awake = true;

        // Uses fresh GetComponent lookups, so the result does not depend on Awake having cached
        // the fields yet.
        if (CanMove(true)) {
            Transform parent = _forbidSomeActionIfAwake ? Globals.Instance.CurrentLevel.EnemyAwakeParent : Globals.Instance.CurrentLevel.EnemyAwakeWithoutActionParent;
            transform.SetParentTriggerRecordEvent(parent);
        }

        // Can only switch spreading off: once wakeOther is false, _wakeOthers stays false until
        // SetWakeOthers sets it again.
        _wakeOthers &= wakeOther;

        WakeUpArround();

		OnWakeUp?.Invoke();
	}

    /// <summary>
    /// Spreads waking only while a living hero is within 5 units. Each sleeping Enemy within 1.25
    /// units with no wall or static obstacle in between is woken with default arguments, so it
    /// spreads further in turn.
    /// </summary>
    private void WakeUpArround() {
		if (!_wakeOthers) {
			return;
        }
		Hero hero = Globals.Instance.GetCloserAliveHero(transform.position);
		if (!hero || hero.transform.GetDistanceWithSameY(transform) > 5f) {
			return;
        }

        foreach(Enemy other in Physics.OverlapSphere(transform.position, WakeUpOtherRadius, Globals.EnemyMask).Select(c => c.GetComponent<Enemy>()).Where(c => c).Where(c=>!c.IsAwake).ToList()) {
			if (!WallBetweenMeAnd(other.gameObject)) {
				other.WakeUp();
			}
		}
	}
    #endregion

    /// <summary>
    /// With useGetComponent the components are queried live; otherwise the fields cached in Awake
    /// are used.
    /// </summary>
    public bool CanMove(bool useGetComponent = false) {
		if (useGetComponent) {
			return GetComponent<NavMeshAgent>() || GetComponent<Movable>();
        }
		return _navMeshAgent || _movable;
    }

	/// <summary>
	/// Restricts positions only when the enemy must stay in its room and Start found one; the check
	/// is the room's box collider bounds.
	/// </summary>
	public bool CanMoveAt(Vector3 position) {
		if (_stayOnOriginalRoom && _originalRoom) {
			return _originalRoom.GetBoxCollider().bounds.Contains(position);
		}
        return true;
    }

	private Vector3? _moveAwayVelocity;

	/// <summary>
	/// Moves one frame's worth of speed away from the target, but checks the position a full second
	/// ahead. The velocity is kept so Update and GetVelocity can report it for this frame.
	/// </summary>
	public void MoveAwayFrom(GameObject target, bool stayArroundLastDestination = false, float speedMultiplier = 1f) {
		Vector3 direction = transform.GetVectorToOtherWithSameY(target.transform);
		Vector3 moveAwayVelocity = -direction.normalized * MaxSpeed * speedMultiplier;
        Vector3 toMove = moveAwayVelocity * Time.deltaTime;
        if (!CanMoveAt(transform.position + moveAwayVelocity)) {
			return;
		}

		if (_navMeshAgent) {
            // Clearing the path stops the agent from pulling back toward its old destination.
            if (!stayArroundLastDestination) {
                _navMeshAgent.ResetPath();
            }
            _navMeshAgent.Move(toMove);
		} else {
			_movable.Move(toMove);
		}
		_moveAwayVelocity = moveAwayVelocity;
	}

	public void MoveInDirectionOf(GameObject targetGO, bool ignoreTime = false, bool withMovementPrediction = false) {
        Vector3 target = targetGO.transform.position;
        if (withMovementPrediction && targetGO.TryGetComponent(out TargettedMovableAI movable)) {
			target = movable.GetPredictedFrontPositionFor(gameObject);
        }
		MoveInDirectionOf(target, ignoreTime);
    }

    /// <summary>
    /// With an agent, the destination is refreshed at a distance-based rate. At distance 3.5, (3.5
    /// - 1) / 5 = 0.5 gives a 0.5 s wait. Up to 1 unit away gives 0 s, and 6 or more gives 1 s,
    /// because Lerp clamps. ignoreTime skips the wait.
    /// </summary>
    public void MoveInDirectionOf(Vector3 target, bool ignoreTime = false) {
        if (!CanMoveAt(target)) {
            return;
        }

        UpdateSpeed();

        if (_navMeshAgent) {
			float distance = transform.GetVectorToOtherWithSameY(target).magnitude;

			float waitInSeconds = Mathf.Lerp(0f, 1f, (distance - 1f) / 5f);

			if (ignoreTime || (Time.time - _lastSetTargetTime >= waitInSeconds)) {
				_navMeshAgent.SetDestination(target);
				_lastSetTargetTime = Time.time;
			}
		} else {
			if (_movable) {
				// Without an agent, the full offset to the target is handed to the Movable.
				_movable.Move(target - transform.position);
			}
            else {
				throw new Exception($"({gameObject.name}) Can't move if no movable component.");
            }
		}
	}

	public void StopMoving() {
        if (_navMeshAgent) {
			_navMeshAgent.ResetPath();
		} else {
			_movable.ResetMovement();
        }
    }

    /// <summary>
    /// Casts between both positions at height 0.1 against the wall and static obstacle masks.
    /// </summary>
    public bool WallBetweenMeAnd(GameObject other) {
		float y = 0.1f;
		return RayCastUtils.IsThereAnObjectBetweenTwoPos(other.transform.position.WithY(y), transform.position.WithY(y), Globals.WallMask | Globals.StaticObstacleMask);
	}

    /// <summary>
    /// Walks targets from nearest to farthest and returns the first one; with canSee, the first one
    /// with no wall in between. Returns null if none qualify.
    /// </summary>
    public GameObject GetCloserHero(bool canSee) {
        foreach (EnemyTeamTarget target in Globals.Instance.GetEnemiesTargetsOrderByDistanceTo(transform.position)) {
            if (!canSee || canSee && !WallBetweenMeAnd(target.gameObject)) {
				return target.gameObject;
			}
        }
		return null;
    }

    public AnimatorWrapper GetAnimator() {
		return _animator;
    }

	public AnimationStateEventManager GetAnimationStateEventManager() {
		return GetComponent<AnimationStateEventManager>();
	}

	public ColorInfo GetColorInfo() {
		return _colorInfo;
	}

	public ColorInfoData GetColorInfoData() {
		return _colorInfo.Data;
	}

    /// <summary>
    /// Only Movable enemies update animator variables. A pending move-away velocity is used once
    /// and cleared; otherwise the agent velocity is used, or null without an agent.
    /// </summary>
    private void Update() {
        using (_profileUpdate.Auto()) {
            if (_awake) {
                using (_profileWakeupArround.Auto()) {
                    _wakeupArroundTime += Time.deltaTime;
                    if (_wakeupArroundTime > TimeBetweenWakeupOther) {
                        _wakeupArroundTime = 0f;
                        WakeUpArround();
                    }
                }
            }

            if (_movable) {
                using (_profileAnimatorSpeed.Auto()) {
                    Vector3? moveTo;
                    if (_moveAwayVelocity != null) {
                        moveTo = _moveAwayVelocity;
                        _moveAwayVelocity = null;
                    } else if (_navMeshAgent) {
                        moveTo = _navMeshAgent.velocity;
                    } else {
                        moveTo = null;
                    }
                    _movable.UpdateAnimatorVariables(moveTo);
                }
            }
        }
    }

	/// <summary>
	/// Same priority as Update: move-away velocity this frame, then the agent, then the Movable,
	/// else zero.
	/// </summary>
	public Vector3 GetVelocity() {
		if (_moveAwayVelocity != null) {
			return _moveAwayVelocity.Value;
		}

		if (_navMeshAgent) {
			return _navMeshAgent.velocity;
        }

		if (_movable) {
			return _movable.GetVelocity();
		}

        return Vector3.zero;
	}

	public void SetCanBeAwake(bool canBeAwake) {
		_canBeAwake = canBeAwake;
	}

    /// <summary>
    /// An important enemy gets a taller, 1.5x-scaled health bar that shows its life number even at
    /// full life, and an outline in the emissive color instead of the main color.
    /// </summary>
    public void SetImportantEnemy(bool isImportantEnemy) {
		_isImportantEnemy = isImportantEnemy;
        HealthIndicator healthIndicator = GetComponentInChildren<HealthIndicator>(true);
        if (healthIndicator) {
            float height = isImportantEnemy ? 5 : 3;
            healthIndicator.transform.ToRectTransform().sizeDelta = healthIndicator.transform.ToRectTransform().sizeDelta.WithY(height);

            healthIndicator.transform.localScale = Vector3.one * (isImportantEnemy ? 1.5f : 1f);

            healthIndicator.DisplayLifeAmountText(isImportantEnemy);
            healthIndicator.SetDisplayIfFullLife(isImportantEnemy);
        }

        _outlinable.OutlineParameters.Color = isImportantEnemy ? _colorInfo.EmitiveColor : _colorInfo.MainColor;
    }

    /// <summary>
    /// With zero velocity the look target is the enemy's own position.
    /// </summary>
    public void LookAtWalkingDirection() {
		Rotationable.LookAt(transform.position + GetVelocity());
    }

	public void SetWakeOthers(bool wakeOthers) {
		_wakeOthers = wakeOthers;
	}
}
