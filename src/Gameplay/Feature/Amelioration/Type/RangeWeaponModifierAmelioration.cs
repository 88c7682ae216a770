/*
 * Amelioration that instantiates a configured weapon-modifier prefab onto the hero's range weapon.
 * It also exposes that prefab's `RangeWeaponModifier` to the description text as parameter `M`.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "RangeWeaponModifier", menuName = "ScriptableObjects/Ameliorations/RangeWeaponModifier")]
public class RangeWeaponModifierAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private GameObject _rangeWeaponModifierPrefab;
    
    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.InstanciateThenAddWeaponModifier(_rangeWeaponModifierPrefab, true);
    }

    public override void SetLocalizationLocalVariables()
    {
        base.SetLocalizationLocalVariables();
        
        // `GetComponent` returns null if the prefab has no `RangeWeaponModifier`, so the prefab
        // needs one for `M` to resolve.
        _descriptionLocalizedString.AddOrSetParameter("M", _rangeWeaponModifierPrefab.GetComponent<RangeWeaponModifier>());
    }
}
