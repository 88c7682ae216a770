/*
 * Passes once the last finished level index reaches the configured minimum.
 */
using System;
using UnityEngine;

using UnityEngine.Localization;

[Serializable]
public class LevelUnlockableCondition : UnlockableCondition
{
    [SerializeField] private int _minimalLevelCompleted = -1;

    public override LocalizedString GetFailConditionString()
    {
        LocalizedString localizedString = new LocalizedString("Unlockables", "CONDITION_LEVEL");
        // The message shows the index plus one, so a minimum of 2 requires LastFinishedLevelIndex
        // ≥ 2 and reads as level 3.
        localizedString.AddOrSetParameter("level", _minimalLevelCompleted + 1);
        return localizedString;
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.LastFinishedLevelIndex >= _minimalLevelCompleted;
    }
}
