/*
 * Applies only to instantiating powers whose prefab has a Turret, and gives each spawned turret's
 * range weapon an extra weapon modifier built from _rangeWeaponModifierPrefab.
 */
using UnityEngine;

public class TurretAddRangeWeaponModifier : PowerModifier
{
    [SerializeField] private GameObject _rangeWeaponModifierPrefab;

    public override bool CanBeAppliedOn(Power power)
    {
        return power is PowerInstantiate powerInstantiate && powerInstantiate.PrefabToInstanciate.TryGetComponent(out Turret turret);
    }

    public override void OnInstanciate(GameObject instanciated)
    {
        base.OnInstanciate(instanciated);

        instanciated.GetComponent<Turret>().RangeWeapon.InstanciateThenAddWeaponModifier(_rangeWeaponModifierPrefab);
    }
}
