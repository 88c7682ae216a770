/*
 * Upgrade that gives the hero an instance of a hero-modifier prefab. It exposes that prefab's
 * HeroModifier as "M" in the description, after the base "this" parameter.
 */
using Modifiers;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "HeroModfiier", menuName = "ScriptableObjects/Ameliorations/HeroModfiier")]
public class HeroModifierAmelioration : HeroAmelioration
{
    [SerializeField] private GameObject _heroModifierPrefab;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.InstanciateAndAddHeroModfiier(_heroModifierPrefab);
    }

    public override void SetLocalizationLocalVariables()
    {
        base.SetLocalizationLocalVariables();
        _descriptionLocalizedString.AddOrSetParameter("M", _heroModifierPrefab.GetComponent<HeroModifier>());
    }
}
