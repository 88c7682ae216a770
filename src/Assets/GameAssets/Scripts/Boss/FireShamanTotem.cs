/*
 * Makes the totem fire its range weapon in a rotating pattern. Once more than a second has passed
 * since StartPower, it turns the weapon 45 degrees around Y and shoots on every frame the weapon
 * can attack, so eight shots sweep a full circle. _time is never reset after a shot, so after that
 * first second only CanAttack paces the fire.
 */
using UnityEngine;

public class FireShamanTotem : ShamanTotem
{
    [SerializeField] private RangeWeapon _rangeWeapon;
    private float _time;

    protected override void Awake()
    {
        base.Awake();

        _rangeWeapon.Initialize(gameObject);
    }

    public override void StartPower()
    {
        base.StartPower();

        _time = 0;
    }

    protected override void PowerOnUpdate()
    {
        base.PowerOnUpdate();

        _time += Time.deltaTime;
        if(_time > 1f && _rangeWeapon.CanAttack())
        {
            _rangeWeapon.transform.rotation *= Quaternion.Euler(0, 45, 0);
            _rangeWeapon.FastShoot();
        }
    }
}
