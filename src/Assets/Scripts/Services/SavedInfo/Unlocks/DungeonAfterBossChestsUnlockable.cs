/*
 * Unlockable tied to a SavedInfo.Instance flag: IsUnlocked returns it, and InternalOnUnlock,
 * called by the base Unlock under the save lock, sets it.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "DungeonAfterBossChestsUnlockable", menuName = "ScriptableObjects/Unlockable/DungeonAfterBossChestsUnlockable")]
public class DungeonAfterBossChestsUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.DungeonAfterBossChestsUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetDungeonAfterBossChestsUnlocked();
    }
}
