/*
 * Passes the power-modifier prefab to the hero's AddPowerModifier. It exposes that prefab's
 * PowerModifier as "M" to the description, alongside the base "this" parameter.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "PowerModifier", menuName = "ScriptableObjects/Ameliorations/PowerModifier")]
public class PowerModifierAmelioration : HeroAmelioration
{
    [SerializeField] private GameObject _powerModifierPrefab;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.AddPowerModifier(_powerModifierPrefab);
    }

    public override void SetLocalizationLocalVariables()
    {
        base.SetLocalizationLocalVariables();
        _descriptionLocalizedString.AddOrSetParameter("M", _powerModifierPrefab.GetComponent<PowerModifier>());
    }
}
