/*
 * Spawns copies of a prefab around this object on a timer. Update advances the timer and, when
 * automatic, calls DoInvoke. DoInvoke either triggers an animation and waits for its key-time
 * event, or spawns at once through OnKeyTime. SpawnInvocations places each copy on the nav mesh,
 * tracks it in _invocations and stops at the balanced alive limit; Update drops destroyed copies
 * so the limit frees up. Copies can also spawn when this object's Health loses its last life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Invocator : MonoBehaviour
{
    [SerializeField]
    private AnimatorWrapper _animatorWrapper;

    [SerializeField]
    private AnimationStateEventManager _animationEvents;

    [SerializeField]
    private string _animationKey;

    [SerializeField]
    private GameObject _toInvokePrefab;

    [SerializeField]
    private float _timeBetweenInvocations = 2f;

    /// <summary>
    /// _time counts seconds since the last invocation; it, _isInInvocation and _invocations are
    /// reset in Awake, so inspector values do not carry over.
    /// </summary>
    [SerializeField]
    [ReadOnlyField]
    private float _time;

    [SerializeField]
    [ReadOnlyField]
    private bool _isInInvocation;

    [SerializeField]
    [ReadOnlyField]
    private List<GameObject> _invocations;

    [SerializeField]
    [Tooltip("Alive at the same time. Will be balance with player count. -1 is no limit.")]
    private int _invocationMaxCount = 3;

    [SerializeField]
    private int _instanciationPerInvoke = 1;

    [SerializeField]
    private SN<int> _instanciationPerInvokeMax = (SN<int>)default(int?);

    [SerializeField]
    private bool _automaticInvoke = true;

    [SerializeField]
    [Tooltip("Played when invocation animation starts")]
    private ParticleSystemWrapper _onStartInvocationParticles;

    [SerializeField]
    [Tooltip("Played at invocation")]
    private ParticleSystemWrapper _onInvocationParticles;

    [SerializeField]
    private GameObject _invocationVFXPrefab;

    [SerializeField]
    private bool _invokeOnDeath;

    [SerializeField]
    private bool _balanceWithPlayerCount = true;

    [SerializeField]
    private bool _wakeUpInvocations;

    [SerializeField]
    private SN<bool> _invocationsShouldWakeOthers;

    [SerializeField]
    private float _spawnRadius = 1f;

    [SerializeField]
    private float _spawnMaxDistanceToFindValidPosition = 0.25f;

    [SerializeField]
    private SN<bool> _setInvocationsAsImportant = (SN<bool>)default(bool?);

    [SerializeField]
    private bool _noInvocationBehindWall = true;

    [SerializeField]
    private bool _invokeInstantIfNoAnimation = true;

    [SerializeField]
    private bool _incrementTimeOnlyIfUnderLimitation = true;

    [SerializeField]
    private AudioClip _invocationSound;

    /// <summary>
    /// When set and balancing is on, this replaces the global rounding for the per-invoke count
    /// only; the max count always uses the global rounding.
    /// </summary>
    public EnemyLevelBalancer EnemyLevelBalancer;

    /// <summary>
    /// Raised once for each spawned copy, after its Enemy settings are applied.
    /// </summary>
    public System.Action<GameObject> OnInvoke;

    public bool IsInInvocation => _isInInvocation;
    public IEnumerable<GameObject> Invocations => _invocations;

    /// <summary>
    /// Picks how many copies one invocation tries to spawn. When _instanciationPerInvokeMax has a
    /// value, it uses a random count from min to max inclusive, since the int Random.Range excludes
    /// its upper bound: min 1 and max 3 give 1, 2 or 3. The count is then balanced for player count
    /// if enabled.
    /// </summary>
    public int GetBalancedInstanciationPerInvoke()
    {
        int value = _instanciationPerInvoke;

        if (_instanciationPerInvokeMax.HasValue)
        {
            value = UnityEngine.Random.Range(_instanciationPerInvoke, _instanciationPerInvokeMax.Value+1);
        }

        if (_balanceWithPlayerCount)
        {
            if (this.EnemyLevelBalancer != null)
            {
                return this.EnemyLevelBalancer.BalanceLevel(value);
            }

            return GlobalSettings.RoundedBalanceLevel(value);
        }

        return value;
    }

    public int GetBalancedInvocationMaxCount()
    {
        // A negative limit means no limit and is returned unbalanced so it stays negative.
        if (_invocationMaxCount < 0)
        {
            return _invocationMaxCount;
        }

        if (_balanceWithPlayerCount)
        {
            return GlobalSettings.RoundedBalanceLevel(_invocationMaxCount);
        }

        return _invocationMaxCount;
    }
    
    private void Awake()
    {
        if (_animationEvents)
        {
            _animationEvents.RegisterKeyTime(_animationKey, this.OnKeyTime);
        }
        
        _invocations = new List<GameObject>();
        _isInInvocation = false;
        // Starting the timer full lets the first invocation happen on the first allowed Update
        // instead of after a full delay.
        _time = _invokeInstantIfNoAnimation ? _timeBetweenInvocations : 0f;

        if (_invokeOnDeath)
        {
            GetComponent<Health>().OnLastLifeRemoved += OnLastLifeRemoved;
        }

        if (_onStartInvocationParticles && !_animatorWrapper)
        {
            Debug.LogWarning("You didn't specify an animator. So your start invocatoin particles won't be played correctly. Prefer to use _onInvocationParticles.");
        }
    }

    private void OnDestroy()
    {
        if (_animationEvents)
        {
            _animationEvents.UnregisterKeyTime(_animationKey, this.OnKeyTime);
        }

        // TryGetComponent keeps a missing Health from throwing during teardown.
        if (_invokeOnDeath  && TryGetComponent<Health>(out var h))
        {
            h.OnLastLifeRemoved -= OnLastLifeRemoved;
        }
    }

    private void SpawnInvocations()
    {
        int invocationCount = GetBalancedInstanciationPerInvoke();
        // The limit is rechecked before each copy, so one invocation never pushes the alive count
        // past the maximum: with a max of 3 and 2 alive, a request for 3 spawns only 1.
        for (int i = 0; i < invocationCount; ++i)
        {
            if (!IsLowerThanInvocationLimit())
                break;

            Func<Vector3, bool> validPositionFunc = null;
            if (_noInvocationBehindWall)
            {
                var myPos = transform.position.WithY(0.5f);
                // Rejects a candidate when a wall or enemy-team-only collider lies between this
                // object and it, tested in both directions at height 0.5.
                validPositionFunc = (pos) =>
                {
                    var height = pos.WithY(0.5f);
                    int notValidLayerMask = Globals.WallMask | Globals.OnlyEnemyTeamMask;
                    return
                        !RayCastUtils.IsThereAnObjectBetweenTwoPos(myPos, height, notValidLayerMask)
                        &&
                        !RayCastUtils.IsThereAnObjectBetweenTwoPos(height, myPos, notValidLayerMask);
                };
            }

            Vector3? tryPos = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(transform.position, _spawnRadius, _spawnMaxDistanceToFindValidPosition, 10, validPositionFunc);
            // A failed position skips this copy without retrying, so fewer copies than requested
            // may spawn.
            if (!tryPos.HasValue)
            {
                Debug.Log(name + " Invocator: No valid position found to spawn " + _toInvokePrefab.name + ".");
                continue;
            }

            Quaternion rotation = transform.rotation;
            // Copies are parented to the room holding their position, not to this object.
            Transform roomTransform = Globals.Instance.GetRoomTransformAtPosition(tryPos.Value);

            var spawned = GameObjectFactory.Instantiate(_toInvokePrefab, tryPos.Value, rotation, roomTransform);
            // Appends the loop index, e.g. " (I#0)".
            spawned.name += string.Format(" (I#{0})", i);
            _invocations.Add(spawned);

            var e = spawned.GetComponent<Enemy>();
            if (e)
            {
                if (_invocationsShouldWakeOthers.HasValue)
                {
                    e.SetWakeOthers(_invocationsShouldWakeOthers.Value);
                }

                if (_wakeUpInvocations)
                {
                    e.WakeUp(true);
                }
                
                if (_setInvocationsAsImportant.HasValue)
                {
                    e.SetImportantEnemy(_setInvocationsAsImportant.Value);
                }
            }

            if (_invocationVFXPrefab)
            {
                // The effect is parented to this object and destroyed after one second.
                GameObject invocationVFX = GameObjectFactory.Instantiate(_invocationVFXPrefab, tryPos.Value, rotation, transform);
                GameObjectFactory.Destroy(invocationVFX, 1f);
            }

            OnInvoke?.Invoke(spawned);
        }

        // Sound and particles play once per call, even if no copy could be placed.
        if (_invocationSound)
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_invocationSound, transform.position);
        }

        if (_onInvocationParticles)
        {
            _onInvocationParticles.Stop();
            _onInvocationParticles.Play();
        }

        if (_onStartInvocationParticles)
        {
            // Ends the start particles that DoInvoke began.
            _onStartInvocationParticles.Stop();
        }
    }

    /// <summary>
    /// Reached from the animation key-time event or directly from DoInvoke; ends the invocation and
    /// restarts the delay from zero.
    /// </summary>
    private void OnKeyTime(string obj)
    {
        SpawnInvocations();

        _isInInvocation = false;
        _time = 0f;
    }

    public bool IsLowerThanInvocationLimit()
    {
        if (_invocationMaxCount < 0)
            return true;
        return _invocations.Count < GetBalancedInvocationMaxCount();
    }

    /// <summary>
    /// All three gates must pass: under the alive limit, no animation pending, and the delay
    /// elapsed.
    /// </summary>
    public bool CanInvoke()
    {
        if (!IsLowerThanInvocationLimit())
            return false;

        if (_isInInvocation)
            return false;

        if (_time < _timeBetweenInvocations)
            return false;

        return true;
    }

    public void DoInvoke()
    {
        if (CanInvoke())
        {
            if (_onStartInvocationParticles)
            {
                _onStartInvocationParticles.Stop();
                _onStartInvocationParticles.Play();
            }

            // With an animator, spawning waits for the key-time event, and _isInInvocation blocks
            // the timer and further invokes until then.
            if (_animatorWrapper)
            {
                _animatorWrapper.SetTrigger(_animationKey);
                _isInInvocation = true;
            }
            else
            {
                OnKeyTime(null);
            }
        }
    }

    private void Update()
    {
        // Dropping destroyed copies first lets the limit free up as they die.
        GameObjectUtils.RemoveDestroyedGameObjects(_invocations);

        if (_isInInvocation)
            return;

        // With this option on, the delay runs only while under the limit, so after a copy dies the
        // full delay must pass again; with it off, a new invocation can start the moment one dies.
        if (!_incrementTimeOnlyIfUnderLimitation || IsLowerThanInvocationLimit())
        {
            _time += Time.deltaTime;
        }

        if (_automaticInvoke)
        {
            DoInvoke();
        }
    }

    /// <summary>
    /// Death spawns skip the timer and CanInvoke but still respect the alive limit.
    /// </summary>
    private void OnLastLifeRemoved(Health h, Component a)
    {
        if (_invokeOnDeath)
        {
            SpawnInvocations();
        }
    }

    private void OnDisable()
    {
        // Clears a pending animation so Update and CanInvoke are not left blocked by an
        // interrupted invocation.
        _isInInvocation = false;
    }
}
