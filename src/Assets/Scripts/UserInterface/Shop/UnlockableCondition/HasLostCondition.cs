/*
 * Passes once save data records a loss. The failure text takes no parameters.
 */
using UnityEngine;
using UnityEngine.Localization;

public class HasLostCondition : UnlockableCondition
{
    public override LocalizedString GetFailConditionString()
    {
        return new LocalizedString("Unlockables", "CONDITION_HAS_LOST");
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.HasLost;
    }
}
