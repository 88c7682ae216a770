/*
 * Hero-modifier upgrade whose description shows the current bonus of the hero's
 * DamageWithSucceededObjectiveRoomModifier child. The bonus is nested in the Upgrades table's
 * PERCENTAGE_CURRENT_VALUE entry.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

[CreateAssetMenu(fileName = "DamageWithObjectiveRoom", menuName = "ScriptableObjects/Ameliorations/DamageWithObjectiveRoom")]
public class DamageWithObjectiveRoomAmelioration : HeroModifierAmelioration
{
    protected override void SetLocalizationLocalVariablesForHero(LocalizedString localizedString, Hero hero)
    {
        DamageWithSucceededObjectiveRoomModifier damageCoinModifier = null;
        if (hero)
            damageCoinModifier = hero.GetComponentInChildren<DamageWithSucceededObjectiveRoomModifier>();

        if (damageCoinModifier)
        {
            float fValue = hero.GetComponentInChildren<DamageWithSucceededObjectiveRoomModifier>().GetCurrentModifierValue();

            var pVar = new LocalizedString("Upgrades", "PERCENTAGE_CURRENT_VALUE");
            // Formatted as a signed percentage with at most one decimal, so 0.05 gives "+5%" and
            // 0.125 gives "+12.5%".
            pVar.AddOrSetParameter("currentPercentage", "+" + (fValue * 100f).ToString("0.#") + "%");
            localizedString.AddOrReplaceParameter("currentValue", pVar);
        }
        else
            localizedString.AddOrReplaceParameter("currentValue", "");
    }
}
