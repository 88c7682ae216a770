/*
 * Slows the weapon holder while the weapon cannot attack: a multiply modifier on the parent's
 * Movable is set to _ratio whenever CanAttack is false and brought back to 1 otherwise, at once or
 * at _transitionAcceleration per second when that has a value.
 */
using Modifiers;
using UnityEngine;

public class SlowWhenCantAttack : WeaponModifier
{
    [SerializeField] float _ratio = 0.5f;
    [SerializeField, Tooltip("Instant transition between speeds or not")]
    SN<float> _transitionAcceleration = default(float?);
    MultiplyFloatModifier _movespeedModifier;

    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);
        // GetParent falls back to the nearest WeaponParent if the weapon is not initialized yet;
        // without a Movable no modifier is added and Update does nothing.
        Movable movable = _weapon.GetParent().GetComponent<Movable>();
        if (!movable)
        {
            Debug.LogWarning("No movable to be attached to");
            return;
        }

        _movespeedModifier = movable.MoveSpeedModifierStack.AddMultiply(1, null, 3);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_movespeedModifier != null)
            _movespeedModifier.RemoveFromStack();
    }

    void Update()
    {
        if (_movespeedModifier == null)
            return;
        float currentValue = _movespeedModifier.Get();
        float goal;
        if (_weapon.CanAttack())
        {
            if (_transitionAcceleration.HasValue && currentValue < 1)
            {
                // Ramps by acceleration times frame time, clamped to 1: at 2 per second, 0.5
                // becomes 0.7 after a 0.1 s frame.
                goal = currentValue + Time.deltaTime * _transitionAcceleration.Value;
                if (goal > 1)
                    goal = 1;
            }
            else
                goal = 1;
        }
        else
            goal = _ratio;

        _movespeedModifier.Set(goal);
    }
}
