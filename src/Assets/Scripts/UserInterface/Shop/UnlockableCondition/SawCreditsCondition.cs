/*
 * Passes once save data records that the credits were seen. The failure text takes no parameters.
 */
using UnityEngine;
using UnityEngine.Localization;

public class SawCreditsCondition : UnlockableCondition
{
    public override LocalizedString GetFailConditionString()
    {
        return new LocalizedString("Unlockables", "CONDITION_SAW_CREDITS");
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.SawCredits;
    }
}
