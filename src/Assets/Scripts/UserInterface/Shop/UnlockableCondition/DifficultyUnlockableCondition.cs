/*
 * Passes once save data records the configured difficulty as beaten. The failure text names that
 * difficulty through CONDITION_DIFFICULTY in the Unlockables table.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

[Serializable]
public class DifficultyUnlockableCondition : UnlockableCondition
{
    [SerializeField] private GameDifficulty _neededDifficultyToBeat;
    public override LocalizedString GetFailConditionString()
    {
        LocalizedString localizedString = new LocalizedString("Unlockables", "CONDITION_DIFFICULTY");
        localizedString.AddOrSetParameter("difficulty", _neededDifficultyToBeat.LocalizedName);
        return localizedString;
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.IsDifficultyBeaten(_neededDifficultyToBeat);
    }
}
