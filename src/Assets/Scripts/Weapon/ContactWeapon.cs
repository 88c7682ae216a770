/*
 * A melee weapon that damages targets in one of two ways: by trigger contact while an animation
 * window is open, or by a sphere overlap when the attack finishes. InternalStartAttack checks the
 * cooldown and the attack state, resets the per-attack tracking, and then either finishes at once
 * (when there is no animator) or fires the animator trigger. The animation event manager then
 * drives OnStartAnimation, OnAttackTime and OnEndAnimation for that trigger name. Every accepted
 * contact goes through HandleCollisionWith, which skips teammates and caps the number of hits per
 * attack. A movement-speed multiplier sits on the parent's Movable for the length of the attack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Modifiers;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

public class ContactWeapon : Weapon
{
    public bool AnimationOnGoing => _animationOnGoing;
    public float Range => _range;
    public bool IsAttacking => _isAttacking;

    /// <summary>
    /// Attacks per second. The cooldown is 1/_attackSpeed, so 2 gives 0.5 s between attacks, and 0
    /// removes the cooldown entirely.
    /// </summary>
    [SerializeField] private float _attackSpeed = 1f;
    [SerializeField] private float _damage = 1f;
    /// <summary>
    /// Multiplies the already modified damage, but only for colliders on the destructible props
    /// layer.
    /// </summary>
    [Tooltip("If you want to one shot props (put 9999f)"), SerializeField]
    private float _damageToPropsRatio = 1f;
    [SerializeField] private float _range = 0.5f;
    [SerializeField, Tooltip("If null: this")] private Transform _takeRangeFrom;
    [SerializeField] private string _attackTriggerName = "Attack";
    [SerializeField, ReadOnlyField] private float _nextAttackTime;
    /// <summary>
    /// When true, damage comes from trigger contacts between the "Start" and "End" keys. When
    /// false, it comes from an overlap sphere of radius _range, cast in OnFinishAttack.
    /// </summary>
    [SerializeField] private bool _dealsDamageOnCollision = true;
    [SerializeField] private float _animationSpeedMultiplier = 1f;
    /// <summary>
    /// Objects already handled during the current attack. A "Reset" key clears it so a multi-hit
    /// animation can strike the same targets again.
    /// </summary>
    [SerializeField, ReadOnlyField] private List<GameObject> _seenEnemies;
    /// <summary>
    /// A negative value means unlimited. With 2, contacts after the second Health hit are ignored
    /// until the next attack start, because only InternalStartAttack resets _damagedEnemiesCount (a
    /// "Reset" key does not).
    /// </summary>
    [SerializeField] private int _enemyToDamagePerAttackCount = -1;
    [SerializeField, ReadOnlyField] private int _damagedEnemiesCount;
    [SerializeField, ReadOnlyField] private Team? _team;
    [SerializeField, ReadOnlyField] private bool _detectCollision;
    [SerializeField, ReadOnlyField] private bool _animationOnGoing;
    [SerializeField, ReadOnlyField] private bool _isAttacking;
    [SerializeField] private float _soundVolume = 1f;
    [Tooltip("Played on attack animation start"), SerializeField] private AudioClip[] _sounds;
    private int _soundIndex;
    [SerializeField] private AudioClip _soundOnEndAttack;
    [SerializeField] private float _movespeedFactor = 1f;
    [SerializeField, Tooltip("Activated during animation")] private GameObjectsActiver _forAnimation;

    [SerializeField, Tooltip("Activated when collider is activated")]
    private GameObjectsActiver _forAttackAnimation;
    [SerializeField, Tooltip("Played on 'PlayVFX' key time")]
    private GameObject _effectPrefabOnKeyTime;

    public event Action OnAttackStarted;
    public event Action OnAttackFinished;
    public event Action OnAttackReseted;

    /// <summary>
    /// Handle to the multiplier pushed onto the parent's Movable stack; it is null while no
    /// multiplier is active.
    /// </summary>
    private MultiplyFloatModifier _moveSpeedModifier;
    public MultiplyFloatModifier MoveSpeedModifier
    {
        get => _moveSpeedModifier;
        set => _moveSpeedModifier = value;
    }
    public ModifierStack<float> DamageModifier;

    protected override void Awake()
    {
        base.Awake();
        _seenEnemies = new List<GameObject>();
        DamageModifier = new ModifierStack<float>();
    }

    /// <summary>
    /// Unregisters the animation callbacks and removes any active speed multiplier, so the parent
    /// is not left slowed after this weapon is gone.
    /// </summary>
    private void OnDestroy()
    {
        _animationStateEventManager?.UnregisterStart(_attackTriggerName, OnStartAnimation);
        _animationStateEventManager?.UnregisterEnd(_attackTriggerName, OnEndAnimation);
        _animationStateEventManager?.UnregisterKeyTime(_attackTriggerName, OnAttackTime);
        DisableMoveSpeedFactorIfHere();
        DamageModifier?.Dispose();
    }

    /// <summary>
    /// _team stays null if the parent has no HaveTeam. All three callbacks are keyed by
    /// _attackTriggerName. The collision checks below only log warnings and never block setup.
    /// </summary>
    public override void Initialize(GameObject parent)
    {
        base.Initialize(parent);
        _team = parent.GetComponent<HaveTeam>()?.Team;
        _animationStateEventManager?.RegisterStart(_attackTriggerName, OnStartAnimation);
        _animationStateEventManager?.RegisterEnd(_attackTriggerName, OnEndAnimation);
        _animationStateEventManager?.RegisterKeyTime(_attackTriggerName, OnAttackTime);

        if (_dealsDamageOnCollision)
        {
            if (_animator == null || _animationStateEventManager == null)
            {
                Debug.LogWarning(
                    $"Detect collision without animator/animationStateEventManager ? Usually it is used coupled with an animation.");
            }
            if (GetComponent<BoxCollider>() == null)
            {
                Debug.LogWarning("No collider on weapon with detectCollision");
            }
            else if (!GetComponent<BoxCollider>().isTrigger)
            {
                Debug.LogWarning("Collider is not on trigger");
            }
            if (gameObject.layer != Globals.ContactWeaponLayer)
            {
                Debug.LogWarning(GameObjectUtils.GetFullPath(gameObject) + " No contact weapon layer mask ?");
            }
        }
    }

    /// <summary>
    /// Checks run in order: hit cap, then same team, then presence of Health. A null _team never
    /// equals a target's team, so no target is skipped as a teammate. Colliders without Health do
    /// not count toward the cap.
    /// </summary>
    private void HandleCollisionWith(Collider other)
    {
        if (_enemyToDamagePerAttackCount >= 0 && _damagedEnemiesCount >= _enemyToDamagePerAttackCount)
        {
            return;
        }

        if (other.TryGetComponent(out HaveTeam haveTeam) &&
            _team == haveTeam.Team)
        {
            return;
        }
        
        if (other.TryGetComponent(out Health health))
        {
            // Recomputed from the base _damage on every hit, so any change to DamageModifier
            // applies to the very next contact.
            var damage = DamageModifier.Compute(_damage);
            if (other.gameObject.layer == Globals.DestructiblePropsLayer)
            {
                damage *= _damageToPropsRatio;
            }
            // The amount actually removed, not the requested damage, is what gets passed on to the
            // impact handler.
            float removedAmount = health.RemoveLife(this, damage);
            if (other.TryGetComponent(out ProjectileImpactHandler impactHandler))
            {
                impactHandler.OnContact(gameObject, transform.position, removedAmount);
            }
            _damagedEnemiesCount++;
        }
    }

    /// <summary>
    /// Unity's bool conversion treats both an unassigned and a destroyed transform as false, so
    /// either falls back to the weapon's own position.
    /// </summary>
    public Vector3 GetAttackCenter()
    {
        if (!_takeRangeFrom)
        {
            return transform.position;
        }

        return _takeRangeFrom.position;
    }

    private void OnFinishAttack()
    {
        if (!_dealsDamageOnCollision && _range > 0)
        {
            // Without a team the mask is layer 0 only. With a team it covers the other team's
            // layer plus destructible props. Each collider returned is handled separately and does
            // not go through _seenEnemies.
            int mask = 1;
            if (_team.HasValue)
            {
                mask = (1 << _team.Value.GetOtherTeamLayer()) | (1 << Globals.DestructiblePropsLayer);
            }
            foreach (Collider other in Physics.OverlapSphere(GetAttackCenter(), _range, mask))
            {
                HandleCollisionWith(other);
            }
        }

        DisableMoveSpeedFactorIfHere();
        _isAttacking = false;
        OnAttackFinished?.Invoke();
    }

    /// <summary>
    /// The time comparison is strict, and all three conditions must hold.
    /// </summary>
    public override bool CanAttack()
    {
        return Time.time > _nextAttackTime && !_isAttacking && !_animationOnGoing;
    }

    /// <summary>
    /// Cycles through the clips in turn; with three clips the order is 0, 1, 2, 0, and so on.
    /// </summary>
    private void PlaySound()
    {
        if (!_sounds.Any())
        {
            return;
        }
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_sounds[_soundIndex], transform.position, _soundVolume);
        _soundIndex = (_soundIndex + 1) % _sounds.Length;
    }

    protected override void InternalStartAttack()
    {
        // The base call runs even when CanAttack rejects this attack.
        base.InternalStartAttack();
        if (!CanAttack())
        {
            return;
        }
        
        _isAttacking = true;
        _seenEnemies = new List<GameObject>();
        _damagedEnemiesCount = 0;
        EnableMoveSpeedFactorIfWanted();

        // Without an animator the attack plays its sound and finishes in this same call, so
        // _isAttacking and the speed multiplier last only for the duration of the call.
        if (!_animator)
        {
            PlaySound();
            OnFinishAttack();
        }
        else
        {
            _animator.SetFloat("ShootAnimationSpeedMultiplier", _animationSpeedMultiplier);
            _animator.SetTrigger(_attackTriggerName, true); //  For horn
        }

        // The cooldown is set after the attack has been launched. It is measured from the start
        // time, not from when the attack finishes.
        _nextAttackTime = Time.time + (_attackSpeed == 0 ? 0 : (1f / _attackSpeed));
    }

    private void EnableMoveSpeedFactorIfWanted()
    {
        // A factor of 1 would not change speed, so no modifier is added. A factor of 0.5 halves
        // movement while attacking.
        if (_movespeedFactor == 1)
        {
            return;
        }

        var movable = _parent.GetComponent<Movable>();
        if (!movable)
        {
            Debug.LogWarning("(" + this.name + ") Movespeed mofifer != 1 but no movable on parent.");
            return;
        }
        MoveSpeedModifier = movable.MoveSpeedModifierStack.AddMultiply(_movespeedFactor);
    }

    private void DisableMoveSpeedFactorIfHere()
    {
        // Clearing the handle makes later calls do nothing until a new multiplier is added.
        if (MoveSpeedModifier != null)
        {
            MoveSpeedModifier.RemoveFromStack();
            MoveSpeedModifier = null;
        }
    }

    /// <summary>
    /// Releasing goes back through StartAttack instead of doing anything of its own.
    /// </summary>
    protected override void InternalReleaseAttack()
    {
        //  If means this weapon dont need release
        StartAttack();
    }

    public void FastAttack()
    {
        StartAttack();
        ReleaseAttack();
    }

    /// <summary>
    /// Red means the collision window is open, green means attacking outside the window, blue means
    /// idle. The sphere shows _range around the attack center.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Color selectionColor;
        if (_detectCollision)
        {
            selectionColor = Color.red;
        }
        else if (_isAttacking)
        {
            selectionColor = Color.green;
        }
        else
        {
            selectionColor = Color.blue;
        }

        Gizmos.color = selectionColor.CloneWithAlpha(0.5f);
        Gizmos.DrawSphere(GetAttackCenter(), _range);
    }

    /// <summary>
    /// Keys come from animation events. "Start" opens the contact window and "End" closes it and
    /// calls OnFinishAttack, which is where the overlap damage happens. Any key beginning with
    /// "Reset" allows repeat hits, and "PlayVFX" spawns the effect. Any other key only logs a
    /// warning.
    /// </summary>
    public void OnAttackTime(string key)
    {
        if (key == "Start")
        {
            if (_dealsDamageOnCollision)
            {
                _detectCollision = true;
            }
            _forAttackAnimation?.Apply();
            PlaySound();
            OnAttackStarted?.Invoke();
        }
        else if (key == "End")
        {
            if (_dealsDamageOnCollision)
            {
                _detectCollision = false;
            }
            if (_soundOnEndAttack)
            {
                Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_soundOnEndAttack, transform.position, _soundVolume);
            }
            _forAttackAnimation?.Revert();
            OnFinishAttack();
        }
        else if (key.StartsWith("Reset"))
        {
            PlaySound();
            _seenEnemies.Clear();
            OnAttackReseted?.Invoke();
        }
        else if (key == "PlayVFX") {
            if (_effectPrefabOnKeyTime) {
                // The effect takes the prefab's own rotation, not the weapon's.
                GameObjectFactory.Instantiate(_effectPrefabOnKeyTime, transform.position, 
                    _effectPrefabOnKeyTime.transform.rotation, Globals.Instance.CurrentLevel.ParticlesParent);
            }
        }
        else
        {
            Debug.LogWarning("Unknown contact weapon animation key: " + key);
        }
    }

    public override bool CanBeSetToInactive()
    {
        // Keeps the weapon active until its attack has ended.
        return base.CanBeSetToInactive() && !IsAttacking;
    }

    /// <summary>
    /// Forwarding Stay lets targets already inside the trigger when the window opens get hit.
    /// _seenEnemies stops that from repeating every physics step.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!_dealsDamageOnCollision)
        {
            return;
        }
        
        if (!IsAttacking)
        {
            return;
        }

        if (!_detectCollision)
        {
            return;
        }
        
        // Each object is handled at most once per attack, or once per "Reset" interval.
        if (_seenEnemies.Contains(other.gameObject))
        {
            return;
        }
        _seenEnemies.Add(other.gameObject);
        
        HandleCollisionWith(other);
    }

    private void OnStartAnimation()
    {
        _animationOnGoing = true;
        // The rotation override is added under the key "ContactWeaponRotation", and OnEndAnimation
        // removes it by that same key.
        var positionStaysAt = _animator.GetComponent<PositionStaysAt>();
        if (positionStaysAt != null)
        {
            positionStaysAt.OverwriteRotationModifiers.Add<SetOverwriteKindModifier>(PositionStaysAt.OverwriteKind.None, "ContactWeaponRotation");
        }
        _forAnimation?.Apply();
    }

    private void OnEndAnimation()
    {
        // Without an animator this returns before resetting anything, so disabling an
        // animator-less weapon leaves its flags untouched.
        if (_animator == null)
        {
            return;
        }
        _animationOnGoing = false;
        
        var positionStaysAt = _animator.GetComponent<PositionStaysAt>();
        if (positionStaysAt != null)
        {
            positionStaysAt.OverwriteRotationModifiers.RemoveAll("ContactWeaponRotation");
        }
        
        // This ends the attack even if the "End" key never fired. It does not raise
        // OnAttackFinished and does not run the overlap damage.
        _isAttacking = false;
        _detectCollision = false;
        _forAttackAnimation?.Revert();
        DisableMoveSpeedFactorIfHere();
        _forAnimation?.Revert();
    }

    public override void CancelAttack()
    {
        base.CancelAttack();
        // Only an attack in progress is unwound.
        if (_isAttacking)
        {
            OnEndAnimation();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears the attack state and the speed multiplier when the weapon is disabled
        // mid-animation.
        OnEndAnimation();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    
}
