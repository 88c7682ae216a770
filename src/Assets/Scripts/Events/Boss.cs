/*
 * Drives a boss enemy through a one-way state machine: WakeUp starts the entry animation, and
 * SetAnimationEntryFinished starts a slowed end-of-intro that moves to Attacking on a timer.
 * Losing the last life starts a slowed death that moves to Dead on a timer, and the game's defeat
 * event switches to Win. SetState performs every side effect on entering a state: UI hiding, time
 * scaling, sounds, collider and outline toggles, events, drops and the achievement. Update calls a
 * per-state virtual hook that subclasses fill in, and damage is ignored in every state except
 * Attacking. A group of helpers hands movement between a NavMeshAgent and the Movable component.
 */
using System;
using Achievements;
using Modifiers;
using Stats;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.VFX;
using Random = UnityEngine.Random;
using EPOOutline;
using UnityEngine.AI;

[RequireComponent(typeof(ColorInfo))]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(Movable))]
[RequireComponent(typeof(Rotationable))]
public class Boss : MonoBehaviour, IHaveColorInfo, IHaveColorInfoData, IAnimatorDetainer, IHaveModel
{
    /// <summary>
    /// Declaration order matters: IsAwake compares these values, so inserting or moving a value
    /// changes which states count as awake.
    /// </summary>
    private enum State
    {
        None,
        Sleeping,
        InEntryAnimation,
        InEndEntryAnimation,
        Attacking,
        Win,
        StartDeath,
        Dead
    }
    
    private Health _health;
    private Movable _movable;
    private Rotationable _rotationable;
    
    [SerializeField] private LocalizedString _displayName;
    [SerializeField] private AnimatorWrapper _animatorWrapper;
    [SerializeField] private AnimationStateEventManager _animationEvents;
    [SerializeField] private GameObject _model;
    [SerializeField] private VisualEffectWrapper _bloodEffect;
    [SerializeField] private Outlinable _outlinable;

    [SerializeField] private GameObjectsActiver _activersOnStartAttack;
    [SerializeField] private GameObjectsActiver _activerOnDie;
    [SerializeField, Tooltip("Optional")] private NavMeshAgent _navMeshAgent;

    [SerializeField] private AchievementInfo _onBossBeatenAchievement;
    
    /// <summary>
    /// Only values of 0 or more schedule the announcer on entry; the default -1 plays none.
    /// </summary>
    [SerializeField, Tooltip("Mainly to play the right sound announcer")] private int _bossIndex = -1;
    [SerializeField, Tooltip("Permit to play the announcer sound from the end. It doesn't change anything else.")] private float _introTime;

    [SerializeField] private DropOnDeath _dropOnDeath;

    public Health Health => _health;
    public Movable Movable => _movable;
    public Rotationable Rotationable => _rotationable;
    
    public LocalizedString DisplayName => _displayName;
    public AnimatorWrapper AnimatorWrapper => _animatorWrapper;
    public AnimationStateEventManager AnimationEvents => _animationEvents;
    public GameObject Model => _animatorWrapper.gameObject;
    public NavMeshAgent NavMeshAgent => _navMeshAgent;

    /// <summary>
    /// Set in OnDie only when the damage source carries hero stats; otherwise it keeps its previous
    /// value, null unless set earlier.
    /// </summary>
    public Hero Killer { get; private set; }

    public event Action OnStartEntryAnimation;
    public event Action OnStartEndEntryAnimation;
    public event Action OnStartAttacks;
    public event Action OnStartDeath;
    public event Action OnDead;

    /// <summary>
    /// Starts at None, the enum's default, so the first SetState(Sleeping) in Awake is not skipped
    /// by the same-state check.
    /// </summary>
    [SerializeField, ReadOnlyField] private State _state;
    /// <summary>
    /// InEntryAnimation, InEndEntryAnimation, Attacking and Win count as awake; None, Sleeping,
    /// StartDeath and Dead do not.
    /// </summary>
    public bool IsAwake => _state > State.Sleeping && _state < State.StartDeath;
    public bool IsInEntryAnimation => _state == State.InEntryAnimation;

    [Header("Sounds")] 
    [SerializeField] private AudioClip _wakeupSound;
    [SerializeField] private AudioClip _dieSound;
    [SerializeField] private AudioClip _winSound;

    private Collider _collider;
    public Collider Collider=> _collider;

    protected virtual void Awake()
    {
        _health = GetComponent<Health>();
        _movable = GetComponent<Movable>();
        _rotationable = GetComponent<Rotationable>();
        _collider = GetComponent<Collider>();

        // Registers DamageIsIgnored so Health discards damage whenever the state is not Attacking.
        _health.AddIsIgnoredCallback(DamageIsIgnored);
        _health.OnLifeRemoved += OnLifeRemoved;
        // Losing the last life goes to OnDie, which starts the death sequence; Dead is then
        // reached by a timer in SetState, not by Health.
        _health.OnLastLifeRemoved += OnDie;

        if (_outlinable)
        {
            _outlinable.OutlineParameters.Color = GetColorInfo().MainColor;
        }
        
        // Entering Sleeping disables the collider and outline until the Attacking state turns them
        // back on.
        SetState(State.Sleeping);

        if (_health.GetHealthInitBalanceType() != Health.HealthInitBalanceType.Boss)
        {
            Debug.LogWarning("Health balance is not set on 'Boss'?");
        }

        if (gameObject.layer != Globals.EnemyLayer)
        {
            Debug.LogWarning("No enemy layer on boss ?");
        }
        if (_health.AutomaticDeath)
        {
            Debug.LogWarning("You probably want to disable that. Cause startDeath -> death transition will not be done correctly.");
        }

        // The drop is triggered by hand in the Dead case of SetState, so a DropOnDeath with
        // another trigger kind is flagged.
        if (_dropOnDeath && _dropOnDeath.GetTriggerKind() != DropOnDeath.TriggerKind.Manual)
        {
            Debug.LogWarning("DropOnDeath is not manual?");
        }
    }

    protected virtual void OnDestroy()
    {
        // Removes the defeat handler added on entering Attacking; the checks cover Globals or the
        // game already being gone when this object is destroyed.
        if (Globals.Instance && Globals.Instance.Game)
        {
            Globals.Instance.Game.OnDefeat -= OnHeroesDefeated;
        }
    }

    protected virtual void Start()
    {}

    protected virtual void OnLifeRemoved(Health a, Health.TakeDamageEventArgs __)
    {}
    
    public void ShakeGamepadSpecialPhase()
    {
        GamepadShakersManager.Instance.ShakeAll(0, 0.5f, 1f, false);
    }

    /// <summary>
    /// Length of the slowed end-of-intro phase before SetState multiplies it by the slow-motion
    /// factor.
    /// </summary>
    [SerializeField] private float _endEntryAnimationWantedDuration = 3;
    private void SetState(State state)
    {
        // Same-state calls return early, so a state's entry effects never run twice in a row.
        if (_state == state) return;
        Debug.Log($"Boss set state {_state} => {state}");
        // Leaving InEndEntryAnimation undoes the overlay hiding added on entering InEntryAnimation
        // and the slow motion added on entering InEndEntryAnimation; both entries are keyed by
        // this GameObject's name.
        if (_state == State.InEndEntryAnimation)
        {
            Globals.Instance.CurrentLevel.GlobalGameUIs.GameOverlayCanvas.VisibilityStack.RemoveAll(name);
            Globals.Instance.TimeScaler.TimeModifiers.RemoveAll(name+ "_BossIntro");
        }
        _state = state;
        switch (_state)
        {
            case State.Sleeping:
                _collider.enabled = false;
                if (_outlinable)
                {
                    _outlinable.enabled = false;
                }
                break;
            case State.InEntryAnimation:
                OnStartEntryAnimation?.Invoke();
                Globals.Instance.CurrentLevel.GlobalGameUIs.GameOverlayCanvas.VisibilityStack.AddSet(false,name);
                if (_bossIndex >= 0)
                {
                    // Delays the announcer so it ends at _introTime: with _introTime 5 and a
                    // 3-second clip it starts after 2 seconds; a clip as long or longer is clamped
                    // to start at once.
                    float introTime = _introTime - GlobalSounds.Instance.AnnouncerPlayer.GetPlayBossLevelDuration(_bossIndex);
                    if (introTime <= 0)
                    {
                        Debug.LogWarning("Announcer voice is too long for the boss");
                        introTime = 0;
                    }
                    CoroutineUtils.StartCoroutineDoAfterXSec(this, introTime, () =>
                    {
                        GlobalSounds.Instance.AnnouncerPlayer.PlayBossLevel(_bossIndex);
                    });
                }

                foreach (Hero go in Globals.Instance.GetAllHeroes())
                {
                    // Hides each hero's ray indicator under a shared key that the Attacking case
                    // removes.
                    go.RayIndicator.EnabledStack.AddSet(false,"boss_intro_disable");
                }
                break;
            case State.InEndEntryAnimation:
                OnStartEndEntryAnimation?.Invoke();

                if (_wakeupSound) Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_wakeupSound);
                float slowMotion = 0.25f;
                Globals.Instance.TimeScaler.TimeModifiers.AddSet(slowMotion, name + "_BossIntro");
                // With the default duration of 3, the wait passed to the coroutine is 3 × 0.25 =
                // 0.75 seconds, and the gamepad shake uses the same length.
                float waitTime = _endEntryAnimationWantedDuration * slowMotion;
                CoroutineUtils.StartCoroutineDoAfterXSec(this, waitTime, SetAttacking);
                GamepadShakersManager.Instance.ShakeAll(0.5f, 0.5f, waitTime);
                break;
            case State.Attacking:
                // Defeat is listened to only from the start of attacks; OnDestroy removes the
                // subscription.
                if (Globals.Instance.Game)
                {
                    Globals.Instance.Game.OnDefeat += OnHeroesDefeated;
                }
                foreach (Hero hero in Globals.Instance.GetAllHeroes())
                {
                    hero.RayIndicator.EnabledStack.RemoveAll("boss_intro_disable");
                }
                OnStartAttacks?.Invoke();
                _activersOnStartAttack?.Apply();
                // The collider and outline come on only here, which is the same point where damage
                // stops being ignored.
                _collider.enabled = true;
                if (_outlinable)
                {
                    _outlinable.enabled = true;
                }
                break;
            case State.Win:
                if (_winSound) Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_winSound);
                break;
            case State.StartDeath:
                PlayBlood();
                float slowMotion2 = 0.25f;
                // Unlike the intro's AddSet, this slow motion is added through AddMultiply under
                // its own key, which the Dead case removes.
                Globals.Instance.TimeScaler.TimeModifiers.AddMultiply(slowMotion2, "BossStartDeath");
                float waitTime2 = 4;
                // 4 × 0.25 gives a 1-second wait before SetDead; OnStartDeath is raised after this
                // timer is scheduled.
                CoroutineUtils.StartCoroutineDoAfterXSec(this, waitTime2 * slowMotion2, () =>
                {
                    SetDead();
                });
                OnStartDeath?.Invoke();
                break;
            case State.Dead:
                OnDead?.Invoke();
                if (_dieSound) Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_dieSound);
                _activerOnDie.Apply();
                _collider.enabled = false;
                if (_outlinable)
                {
                    _outlinable.enabled = false;
                }
                GamepadShakersManager.Instance.ShakeAll(0.5f, 0.5f, 0.5f, false);
                Globals.Instance.CameraShaker?.Shake(3f,1f,0.25f,0.25f);
                Globals.Instance.TimeScaler.TimeModifiers.RemoveAll("BossStartDeath");
                // This subclass hook runs before the drop and achievement lines. Those lines still
                // execute in this call even if the hook deactivates the GameObject, as DragunBoss
                // does.
                SetFinalDead();
                // Coins drop only when the saved setting allows it and a DropOnDeath is assigned.
                if (SavedInfo.Instance.CoinsOnBossUnlocked && _dropOnDeath)
                {
                    _dropOnDeath.DoDrop();
                }

                if (_onBossBeatenAchievement)
                {
                    _onBossBeatenAchievement.Unlock();
                }

                break;
            // None has no entry effect.
            default:
                return;
        }
    }

    /// <summary>
    /// The source argument is not consulted and only the state decides, so hits during the intro,
    /// Win and death are all ignored.
    /// </summary>
    private bool DamageIsIgnored(GameObject @object)
    {
        return _state != State.Attacking;
    }

    protected virtual void SetFinalDead()
    {}

    private void OnHeroesDefeated()
    {
        SetState(State.Win);
    }
    
    public virtual void WakeUp()
    {
        SetState(State.InEntryAnimation);
    }

    protected virtual void SetAnimationEntryFinished()
    {
        SetState(State.InEndEntryAnimation);
    }

    protected virtual void SetAttacking()
    {
        SetState(State.Attacking);
    }

    /// <summary>
    /// Resolves the killer from the damage source's stats container and starts the death sequence.
    /// If a parameter name is set and defined in the controller, it then sets the death animation
    /// bool.
    /// </summary>
    protected virtual void OnDie(Health a, Component source)
    {
        if (source && source.TryGetComponent<IGetableStatsContainer>(out var killer))
        {
            if (killer.StatsContainer is HeroStats killerStat)
            {
                Killer = killerStat.GetComponent<Hero>();
            }
        }

        if (Killer)
        {
            Debug.Log("Boss killed by " + Killer.name);
        }
        else
        {
            Debug.Log("Kill not found");
        }
        SetState(State.StartDeath);

        // An empty name skips the death animation without logging.
        if (!string.IsNullOrEmpty(_deadAnimationParameterName))
        {
            if (AnimatorWrapper.IsParameterDefined(_deadAnimationParameterName))
            {
                AnimatorWrapper.SetBool(_deadAnimationParameterName, true);
            }
            else
            {
                Debug.Log(
                    $"Death bool parameter not defined in animation controller. Parameter name: {_deadAnimationParameterName}. Put an empty string for the animation if you don't want any.");
            }
        }
    }
    
    protected virtual void SetDead()
    {
        SetState(State.Dead);
    }
    
    protected virtual void SleepingUpdate() {}
    protected virtual void EntryAnimationUpdate(){}
    protected virtual void AttackingUpdate(){}
    protected virtual void DeadUpdate(){}
    protected virtual void StartDeathUpdate(){}

    /// <summary>
    /// InEndEntryAnimation, Win and None have no per-frame hook.
    /// </summary>
    private void Update()
    {
        switch (_state)
        {
            case State.Sleeping:
                SleepingUpdate();
                break;
            case State.InEntryAnimation:
                EntryAnimationUpdate();
                break;
            case State.Attacking:
                AttackingUpdate();
                break;
            case State.Dead:
                DeadUpdate();
                break;
            case State.StartDeath:
                StartDeathUpdate();
                break;
            
        }
    }

    /// <summary>
    /// RequireComponent guarantees the ColorInfo exists; it is looked up again on every call.
    /// </summary>
    public ColorInfo GetColorInfo()
    {
        return GetComponent<ColorInfo>();
    }

    public ColorInfoData GetColorInfoData()
    {
        return GetColorInfo().Data;
    }

    public AnimatorWrapper GetAnimator()
    {
        return _animatorWrapper;
    }

    public AnimationStateEventManager GetAnimationStateEventManager()
    {
        return _animationEvents;
    }
    
    private void PlayBlood()
    {
        if (!_bloodEffect)
        {
            return;
        }
        _bloodEffect.gameObject.SetActive(true);
    }

    public float GetNavMeshAgentSpeed()
    {
        return _navMeshAgent.speed;    
    }

    public void SetNavMeshAgentSpeed(float speed)
    {
        _navMeshAgent.speed = speed;
    }

    public Vector3 GetNavMeshAgentVelocity()
    {
        return _navMeshAgent.velocity;
    }

    /// <summary>
    /// While the agent is enabled, the Rigidbody (if any) is kinematic and Movable is disabled;
    /// disabling reverses both. After each call, exactly one of the agent and Movable is enabled.
    /// </summary>
    public void SetNavMeshAgentEnabled(bool enabled)
    {
        //For rigidbody set as kinematic then not kinematic
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        if (rigidbody)
        {
            if (enabled)
            {
                rigidbody.isKinematic = true;
            }
            else
            {
                rigidbody.isKinematic = false;
            }
        }

        //When the navmesh sets to disabled, we ask the agent to reset his path
        if (!enabled && _navMeshAgent.isActiveAndEnabled)
        {
            _navMeshAgent.ResetPath();
        }
        
        //When the navmesh sets to enabled, we check if he is on a valid navmesh position
        if (enabled && !_navMeshAgent.isActiveAndEnabled)
        {
            // Snaps to the nearest valid NavMesh point that NavMeshUtils finds when called with
            // 1f; if none is found, the error is logged and the agent is still enabled.
            Vector3? validClosestPosition = NavMeshUtils.GetValidClosestPosition(transform.position, 1f);
            if (validClosestPosition != null)
            {
                transform.position = validClosestPosition.Value;
            }
            else
            {
                Debug.LogError(name + " No valid position found ?");
            }
        }
        
        _navMeshAgent.enabled = enabled;
        _movable.enabled = !enabled;
    }

    public void SetNavMeshAgentDestination(Vector3 position)
    {
        // SetDestination needs an active agent on the NavMesh, so the agent is enabled, and the
        // boss snapped if needed, first.
        SetNavMeshAgentEnabled(true);
        _navMeshAgent.SetDestination(position);
    }

    public void DeactivateNavMeshAgent()
    {
        // Skips the Rigidbody and Movable changes when the agent is already off.
        if (_navMeshAgent.enabled)
        {
            SetNavMeshAgentEnabled(false);
        }
    }

    /// <summary>
    /// Animator bool that OnDie sets to true; an empty string turns the death animation off.
    /// </summary>
    [SerializeField] private string _deadAnimationParameterName = "IsDead";
}
