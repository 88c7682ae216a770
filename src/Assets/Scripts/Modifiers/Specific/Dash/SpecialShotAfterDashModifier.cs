/*
 * After a dash ends, boosts the hero's range weapon with more bullets per shot, a wider spread and
 * more range for the next _shotCount salvos. The boosts are held in _modifiers. Each instantiated
 * salvo counts toward _shotCount, and the boosts are cleared once it is reached or when this
 * component is disabled.
 */
using UnityEngine;

public class SpecialShotAfterDashModifier : PowerModifier
{
    [SerializeField] private int _bulletsToAdd = 5;
    [SerializeField] private float _bulletPerShotAngleToAdd = 20f;
    [SerializeField] private float _rangeToAdd = 0.75f;
    [SerializeField] private int _shotCount = 1;
    private int _shotMade;

    private Modifiers.ModifiersKeeper _modifiers;

    public int BulletsToAdd => _bulletsToAdd;
    public float BulletPerShotAngleToAdd => _bulletPerShotAngleToAdd;
    public float RangeToAdd => _rangeToAdd;
    public int ShotCount => _shotCount;

    public override void Initialize(Power power)
    {
        base.Initialize(power);

        // Initialize must run before OnEndActive, since it subscribes to salvo events and creates
        // _modifiers.
        _power.Parent.GetComponent<Hero>().GetRangeWeapon().OnInstanciatedProjectileSalve += OnProjectilesInstanciated;

        _modifiers = new Modifiers.ModifiersKeeper();
    }

    private void OnDisable()
    {
        RemoveModifier();
    }

    public override void OnEndActive()
    {
        base.OnEndActive();

        RangeWeapon weapon = _power.Parent.GetComponent<Hero>().GetRangeWeapon();
        // The salvo count restarts with every dash.
        _shotMade = 0;

        StopAllCoroutines();

        // Clearing first means a second dash before the boosted shot does not stack another set of
        // boosts.
        RemoveModifier();

        _modifiers.AddModifier(weapon.BulletPerShotModifier.AddAdd(_bulletsToAdd));
        _modifiers.AddModifier(weapon.BulletPerShotFullAngleModifier.AddAdd(_bulletPerShotAngleToAdd));
        _modifiers.AddModifier(weapon.RangeModifier.AddAdd(_rangeToAdd));
    }

    private void OnProjectilesInstanciated(RangeWeapon weapon)
    {
        _shotMade++;

        if (_shotMade >= _shotCount)
        {
            RemoveModifier();
        }
    }

    private void RemoveModifier()
    {
        _modifiers.ClearAllInstantiated();
    }
}
