/*
 * Adds a projectile-modifier instanciator under the range weapon and registers it there. The
 * description reads both the instanciator and its ProjectileModifierPrefab.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ProjectileModifier", menuName = "ScriptableObjects/Ameliorations/ProjectileModifier")]
public class ProjectileModifierAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private GameObject _projectileModifierInstanciatorPrefab;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        // Created with Object.Instantiate as a child of the weapon, at the weapon's position and
        // rotation.
        ProjectileModifierInstanciator p = Instantiate(_projectileModifierInstanciatorPrefab, weapon.transform.position, weapon.transform.rotation, weapon.transform).GetComponent<ProjectileModifierInstanciator>();
        weapon.AddProjectileModifierInstanciator(p, true);
    }
    public override void SetLocalizationLocalVariables()
    {
        base.SetLocalizationLocalVariables();
        _descriptionLocalizedString.AddOrSetParameter("I", _projectileModifierInstanciatorPrefab.GetComponent<ProjectileModifierInstanciator>());
        // "M" goes two prefabs deep: first the instanciator prefab's ProjectileModifierPrefab,
        // then that prefab's ProjectileModifier component.
        _descriptionLocalizedString.AddOrSetParameter("M", _projectileModifierInstanciatorPrefab.GetComponent<ProjectileModifierInstanciator>().ProjectileModifierPrefab.GetComponent<ProjectileModifier>());
    }

}
