/*
 * Base class for add-ons attached to a Power. Power.AddModifierIfPossible checks CanBeAppliedOn,
 * then calls Initialize. Power.Apply calls OnApply, Power.EndActive calls OnEndActive, and
 * PowerInstantiate calls OnInstanciate with each spawned object.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

public abstract class PowerModifier : MonoBehaviour
{
    protected Power _power;
    protected virtual Type TargetPowerType => typeof(Power);
    public virtual void Initialize(Power power)
    {
        this._power = power;
    }
    protected virtual void OnDestroy()
    {

    }
    public virtual bool CanBeAppliedOn(Power power)
    {
        // Matches the power's runtime type against TargetPowerType, so subclasses of the target
        // type are accepted too.
        return TargetPowerType.IsAssignableFrom(power.GetType());
    }
    public virtual void OnApply()
    {

    }
    public virtual void OnEndActive()
    {

    }
    public virtual void OnInstanciate(GameObject instanciated)
    {

    }
}
