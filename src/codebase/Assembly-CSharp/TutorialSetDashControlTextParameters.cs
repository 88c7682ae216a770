/*
 * Sets a parameter to the first hero's modified dash cooldown, printed with at most one decimal:
 * 1.27 shows as 1.3 and 2.0 as 2.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

public class TutorialSetDashControlTextParameters : TutorialSetControlTextParameter
{
    [SerializeField]
    private string _parameterKey = "cooldown";

    public override void SetParameter(LocalizedString localizedString)
    {
        localizedString.AddOrSetParameter(_parameterKey, Globals.Instance.GetAllHeroes().First().GetDashPower().GetCooldownModifiedValue().ToString("0.#"));
    }
}
