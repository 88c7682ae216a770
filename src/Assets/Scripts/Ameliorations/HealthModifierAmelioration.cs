/*
 * Attaches a health-modifier prefab instance to the hero and exposes that prefab's HealthModifier
 * to the description.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "HealthModfier", menuName = "ScriptableObjects/Ameliorations/HealthModfiier")]
public class HealthModifierAmelioration : HeroAmelioration
{
    [SerializeField] private GameObject _healthModifierPrefab;

    protected override void InternalApplyOn(Hero hero)
    {
        // Parented to the hero at the hero's position and rotation.
        GameObjectFactory.Instantiate(_healthModifierPrefab, hero.transform.position, hero.transform.rotation, hero.transform);
    }

    public override void SetLocalizationLocalVariables()
    {
        base.SetLocalizationLocalVariables();
        // "M" is bound to the prefab's component, not to the instance on any hero.
        _descriptionLocalizedString.AddOrSetParameter("M", _healthModifierPrefab.GetComponent<HealthModifier>());
    }
}
