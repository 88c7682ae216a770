/*
 * Grants the parent Health a timed immunity after a hit. When a removed-life event reports at
 * least _minimalDamageToBeImune, it schedules AddModifier, which pushes a true entry onto
 * Health.ImuneModifier and schedules its removal after _imuneTime.
 */
using Modifiers;
using UnityEngine;

[Icon("Assets/Editor/Icons/health.png")]

public class ImuneWhenHit : HealthModifier
{
    [SerializeField] private float _imuneTime = 1f;
    [SerializeField] private float _minimalDamageToBeImune;
    private Modifier<bool> _imuneModifier;


    protected override void Awake()
    {
        base.Awake();
        // This needs _health, which base.Awake sets, so the subscription has to come after that
        // call.
        _health.OnLifeRemoved += OnLifeRemoved;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveModifierIfExist();
        // _health may already be destroyed when this component is torn down, so it is checked
        // before unsubscribing.
        if (_health)
        {
            _health.OnLifeRemoved -= OnLifeRemoved;
        }
    }

    private void RemoveModifierIfExist()
    {
        if (_imuneModifier != null)
        {
            _imuneModifier.RemoveFromStack();
            _imuneModifier = null;
        }
    }

    private void AddModifier()
    {
        // Takes off any earlier entry first, so at most one entry from this component is on the
        // stack at a time.
        RemoveModifierIfExist();
        _imuneModifier = _health.ImuneModifier.AddSet(true);
        // Stops every coroutine on this component before starting the new removal timer, so an
        // earlier pending removal cannot end the new immunity early.
        StopAllCoroutines();
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _imuneTime, RemoveModifierIfExist);
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        if (args.Amount < _minimalDamageToBeImune)
        {
            return;
        }
        CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.1f, AddModifier);
    }
}
