/*
 * Hero-modifier upgrade whose description shows the hero's current bonus from its
 * DamageWithCoinsModifier child. It shows an empty value when there is no hero or no such
 * modifier.
 */
using UnityEngine;
using UnityEngine.Localization;


[CreateAssetMenu(fileName = "DamageWithCoins", menuName = "ScriptableObjects/Ameliorations/DamageWithCoins")]
public class DamageWithCoinsAmelioration : HeroModifierAmelioration
{
    protected override void SetLocalizationLocalVariablesForHero(LocalizedString localizedString, Hero hero)
    {
        DamageWithCoinsModifier damageCoinModifier = null;
        if (hero)
            damageCoinModifier = hero.GetComponentInChildren<DamageWithCoinsModifier>();

        if(damageCoinModifier)
        {
            float fValue = hero.GetComponentInChildren<DamageWithCoinsModifier>().GetCurrentModifierValue();

            var pVar = new LocalizedString("Upgrades", "PERCENTAGE_CURRENT_VALUE");
            // Scaled to percent with at most one decimal: 0.125 becomes "+12.5%" and 0.3 becomes
            // "+30%".
            pVar.AddOrSetParameter("currentPercentage", "+" + (fValue * 100f).ToString("0.#") + "%");
            localizedString.AddOrReplaceParameter("currentValue", pVar);
        }
        else
            localizedString.AddOrReplaceParameter("currentValue", "");
    }

}
