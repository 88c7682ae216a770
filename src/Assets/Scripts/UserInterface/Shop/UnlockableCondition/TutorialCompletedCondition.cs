/*
 * Passes once save data marks the tutorial as completed. The failure text takes no parameters.
 */
using UnityEngine;
using UnityEngine.Localization;

public class TutorialCompletedCondition : UnlockableCondition
{
    public override LocalizedString GetFailConditionString()
    {
        return new LocalizedString("Unlockables", "CONDITION_TUTORIAL");
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.IsTutorialCompleted;
    }
}
