/*
 * After each dash ends, raises the hero's ranged weapon damage by a percentage for a fixed time.
 * It applies only to DashPower, through TargetPowerType. A new dash end cancels the pending
 * removal and replaces the previous bonus, so bonuses restart rather than stack. The bonus is also
 * removed when this component is disabled.
 */
using UnityEngine;
using UnityEngine.Localization;

public class MoreDamageAfterDashModifier : PowerModifier
{
    [SerializeField] private float _ratio = 1.5f;
    [SerializeField] private float _duration = 3;
    private Modifiers.Modifier _damageModifier;
    public float Ratio => _ratio;
    public float Duration => _duration;
    protected override System.Type TargetPowerType => typeof(DashPower);

    public override void OnEndActive()
    {
        base.OnEndActive();
        var rangeWeapon = _power.Parent.GetComponent<Hero>().GetRangeWeapon();
        // Stopping the coroutines first keeps an earlier timer from removing the new bonus early.
        StopAllCoroutines();
        RemoveDamageModifier();
        // The bonus is added with priority 2; the returned handle is kept so it can be removed
        // later.
        _damageModifier = rangeWeapon.DamageModifier.AddPercentageBase(_ratio, priority : 2);
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _duration, RemoveDamageModifier);
    }
    private void OnDisable()
    {
        RemoveDamageModifier();
    }

    private void RemoveDamageModifier()
    {
        // Null-safe, so repeated calls from the timer, OnDisable or a new dash do nothing extra.
        _damageModifier?.RemoveFromStack();
        _damageModifier = null;
    }
}
