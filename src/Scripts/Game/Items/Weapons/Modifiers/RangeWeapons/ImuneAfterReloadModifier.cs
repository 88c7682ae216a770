/*
 * Makes the hero holding the weapon immune for _imuneTime seconds after every full refill, using
 * one set-true entry on the hero's health immune stack that a delayed call removes.
 */
using Modifiers;
using UnityEngine;

public class ImuneAfterReloadModifier : RangeWeaponModifier
{
    [SerializeField] private float _imuneTime = 2f;

    public float ImuneTime => _imuneTime;


    private Modifier _modifier;

    protected override void OnDestroy()
    {
        RemoveModifier();
    }

    private void RemoveModifier()
    {
        if (_modifier != null)
        {
            _modifier.RemoveFromStack();
            _modifier = null;
        }
    }

    public override void OnRefillAllAmmo(int a)
    {
        base.OnRefillAllAmmo(a);

        if (_modifier != null)
        {
            // A refill during immunity cancels the pending removal so the window restarts:
            // refilling at 0 s and again at 1.5 s ends immunity at 3.5 s.
            StopAllCoroutines();
        }
        else
        {
            _modifier = _rangeWeapon.GetParent().GetComponent<Hero>().Health.ImuneModifier.AddSet(true);
        }

        CoroutineUtils.StartCoroutineDoAfterXSec(this, _imuneTime, RemoveModifier);
    }
}
