/*
 * Ramps a Movable's speed up from a starting ratio to a cap while moving, through one
 * multiplicative modifier that it owns on the Movable's speed stack. StartMoving sets the
 * multiplier to the minimum ratio. Update raises it each frame until it reaches the maximum.
 * StopMoving sets it back to 1 so the base speed applies again.
 */
using UnityEngine;

[RequireComponent(typeof(Movable))]
public class MovableAccelerator : MonoBehaviour
{
    [SerializeField] private float _acceleration = 1;
    [SerializeField] private float _minSpeedRatio = 0;
    [SerializeField] private float _maxSpeedRatio = 1;
    private Movable _movable;

    private Modifiers.MultiplyFloatModifier _moveSpeedModifier;
    private bool _moving;

    private void Awake()
    {
        _movable = GetComponent<Movable>();
        _moveSpeedModifier = _movable.MoveSpeedModifierStack.AddMultiply(1, nameof(MovableAccelerator), 3);
        _moving = false;
    }

    private void OnDestroy()
    {
        if (_movable)
        {
            _moveSpeedModifier.RemoveFromStack();
        }
    }


    public void StartMoving(bool forceRestart = false)
    {
        // A call made while already moving keeps the current ramp unless forceRestart is set.
        if (!_moving || forceRestart)
        {
            _moving = true;
            _moveSpeedModifier.Set(_minSpeedRatio);
        }
    }

    public void StopMoving()
    {
        _moving = false;
        _moveSpeedModifier.Set(1);
    }

    private void Update()
    {
        if (!_moving)
        {
            return;
        }

        // Example: multiplier 0.2, acceleration 1 and a 0.016 s frame give 0.216. Only the upper
        // bound is clamped.
        float newAccelerationValue = _moveSpeedModifier.Get() + _acceleration * Time.deltaTime;
        if (newAccelerationValue > _maxSpeedRatio)
        {
            newAccelerationValue = _maxSpeedRatio;
        }

        _moveSpeedModifier.Set(newAccelerationValue);
    }
}
