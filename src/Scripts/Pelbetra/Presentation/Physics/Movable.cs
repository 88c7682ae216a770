/*
 * Moves an object in a requested direction using one of three ways chosen by MoveWay: setting the
 * rigidbody velocity, adding a velocity-change force, or shifting the transform directly. Move
 * stores the vector, records the time and enables the component. Update disables it again after a
 * set time with no new Move, which also makes the rigidbody kinematic. The rigidbody ways run in
 * FixedUpdate and the transform way runs in Update; each scales the vector by a speed computed
 * through a float modifier stack and then updates the animator. A boolean modifier stack blocks
 * new moves and automatic resets.
 */
using Modifiers;
using Unity.Profiling;
using UnityEngine;

public class Movable : MonoBehaviour
{
    private static readonly ProfilerMarker _profileUpdateAnimatorWalkVariable =
        new("Movable.UpdateAnimatorWalkVariable");

    /// <summary>
    /// Chooses when _moveVector is cleared: after each move step, on each Update, on each
    /// FixedUpdate, or never. With a reset active, callers have to keep calling Move.
    /// </summary>
    [SerializeField] private AutomaticResetType _automaticResetType = AutomaticResetType.None;

    public float Speed = 1;
    public bool LookAtMoveDirection;
    /// <summary>
    /// A negative value disables the automatic switch-off.
    /// </summary>
    [SerializeField] private float _secondsBeforeAutomaticDisable = 10;
    [SerializeField] private AnimatorWrapper _animator;
    [SerializeField] private bool _normalizedMoveVector = false;
    [SerializeField] private float _animationParameterVeloticyRatio = 1;
    [SerializeField, ReadOnlyField] private Vector3 _lastSpeededMoveVector = Vector3.zero;
    [SerializeField, ReadOnlyField] private float _lastMoveTime;

    public float LastMoveTime => _lastMoveTime;

    public MoveWayType MoveWay = MoveWayType.Replace;

    [SerializeField, ReadOnlyField] private Rigidbody _rigidBody;

    private Vector3 _moveVector = Vector3.zero;

    public ModifierStack<float> MoveSpeedModifierStack { get; private set; }
    public ModifierStack<bool> LockedModifierStack { get; private set; }

    private void Awake()
    {
        _rigidBody = GetComponent<Rigidbody>();
        if (!_rigidBody)
        {
            _rigidBody = GetComponentInChildren<Rigidbody>();
        }

        if (!_rigidBody && MoveWay != MoveWayType.NoForce)
        {
            Debug.LogWarning("No Rigid body asosciated to movable. Use NoForce if it is wanted.");
        }

        MoveSpeedModifierStack = new ModifierStack<float>();
        LockedModifierStack = new ModifierStack<bool>();
        if (!_animator)
        {
            _animator = GetComponent<IAnimatorDetainer>()?.GetAnimator();
        }
    }

    private void Start()
    {
        // Starts idle and kinematic until the first Move.
        DisableUpdate();
    }

    private void DisableUpdate()
    {
        enabled = false;
        if (_rigidBody)
        {
            _rigidBody.isKinematic = true;
        }
    }

    private void EnableUpdate()
    {
        enabled = true;
        if (_rigidBody)
        {
            _rigidBody.isKinematic = false;
        }
    }

    private bool IsLocked()
    {
        // The stack is computed from a base of false, so it reports locked only when its modifiers
        // turn the result true.
        return LockedModifierStack.Compute(false);
    }


    public void MoveTo(GameObject other)
    {
        Move(transform.GetVectorToOtherWithSameY(other.transform));
    }

    public void MoveTo(Vector3 target)
    {
        Move((target - transform.position).WithY(0));
    }

    public void Move(Vector3 v)
    {
        // While locked, new vectors are ignored and the previous vector stays.
        if (IsLocked()) return;
        _moveVector = v;
        _lastMoveTime = Time.time;
        EnableUpdate();
    }

    public void Move(Vector2 v)
    {
        Move(v.ToVector3WithY(0));
    }

    public float GetSpeedModifiedValue()
    {
        return MoveSpeedModifierStack.Compute(Speed);
    }

    private Vector3 GetSpeededMoveVector()
    {
        Vector3 speededMoveVector = _moveVector;
        if (_normalizedMoveVector)
        {
            speededMoveVector = speededMoveVector.normalized;
        }

        // Example: vector (1,0,0) at speed 2 in Replace mode becomes (200,0,0), and a 0.02 s step
        // then sets a velocity of (4,0,0).
        speededMoveVector *= GetSpeedModifiedValue();
        if (MoveWay != MoveWayType.NoForce) // force to have speed prop
        {
            speededMoveVector *= 100;
        }

        return speededMoveVector;
    }

    private void UpdateDoMove(float deltaTime)
    {
        Vector3 speededMoveVector = GetSpeededMoveVector();
        switch (MoveWay)
        {
            case MoveWayType.Replace:
                // Overwrites the whole velocity, vertical part included.
                _rigidBody.velocity = speededMoveVector * deltaTime;
                break;
            case MoveWayType.AddForce:
                // No deltaTime here, so each physics step adds the full scaled vector.
                _rigidBody.AddForce(speededMoveVector, ForceMode.VelocityChange);
                break;
            case MoveWayType.NoForce:
                transform.position += speededMoveVector * deltaTime;
                break;
            default:
                throw new NotImplementedEnumException(MoveWay);
        }

        if (LookAtMoveDirection)
        {
            if (MoveWay != MoveWayType.NoForce)
            {
                // The rigidbody modes face the actual velocity, while NoForce faces the raw
                // requested vector.
                transform.LookAt(transform.position + _rigidBody.velocity);
            }
            else
            {
                transform.LookAt(transform.position + _moveVector);
            }
        }

        UpdateAnimatorVariables();
        _lastSpeededMoveVector = speededMoveVector;

        if (_automaticResetType == AutomaticResetType.OnDoMove)
        {
            ResetMovementIfNotLocked();
        }
    }

    public void ResetMovementIfNotLocked()
    {
        if (!IsLocked())
        {
            ResetMovement();
        }
    }

    public void ResetMovement()
    {
        _moveVector = new Vector3(0, 0, 0);
    }


    private void FixedUpdate()
    {
        if (MoveWay != MoveWayType.NoForce)
        {
            UpdateDoMove(Time.fixedDeltaTime);
        }

        if (_automaticResetType == AutomaticResetType.OnFixedUpdate)
        {
            ResetMovementIfNotLocked();
        }
    }


    private void Update()
    {
        // The idle check runs before any move, so a stale vector is not applied once the timeout
        // has passed.
        if (_secondsBeforeAutomaticDisable >= 0 && Time.time - _lastMoveTime > _secondsBeforeAutomaticDisable)
        {
            DisableUpdate();
        }
        else
        {
            if (MoveWay == MoveWayType.NoForce) //update must be outside the is kinematic because transform moving
            {
                UpdateDoMove(Time.deltaTime);
            }

            if (_automaticResetType == AutomaticResetType.OnUpdate)
            {
                ResetMovementIfNotLocked();
            }
        }
    }


    public void UpdateAnimatorVariables(Vector3? velocity = null)
    {
        // With no velocity given, this uses the rigidbody velocity or the scaled move vector, and
        // the result is then multiplied by _animationParameterVeloticyRatio.
        if (!_animator) return;
        if (velocity is null)
        {
            if (MoveWay != MoveWayType.NoForce)
            {
                velocity = _rigidBody.velocity;
            }
            else
            {
                velocity = GetSpeededMoveVector();
            }
        }

        using (_profileUpdateAnimatorWalkVariable.Auto())
        {
            WalkAnimationUtils.UpdateWalkAnimationParameters(transform, _animator, velocity.Value * _animationParameterVeloticyRatio);
        }
    }

    public AnimatorWrapper GetAnimator()
    {
        return _animator;
    }

    public Vector3 GetMoveVector()
    {
        return _moveVector;
    }

    public Vector3 GetVelocity()
    {
        if (MoveWay == MoveWayType.NoForce)
        {
            // Both ways return a flattened vector. In NoForce mode it is the last scaled move
            // vector rather than a measured velocity.
            return _lastSpeededMoveVector.WithY(0);
        }

        return _rigidBody.velocity.WithY(0);
    }

    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.yellow;
            Vector3 point = transform.position + _lastSpeededMoveVector.normalized * 1.5f;
            Gizmos.DrawLine(transform.position, point);
            Gizmos.DrawSphere(point, 0.25f);
        }
    }

    public enum AutomaticResetType : int
    {
        None = 0,
        OnDoMove = 1,
        OnUpdate = 2,
        OnFixedUpdate = 3
    }

    public enum MoveWayType : int
    {
        Replace = 0,
        AddForce = 1,
        NoForce = 2
    }
}
