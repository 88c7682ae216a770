/*
 * Unlockable whose state lives in SavedInfo.Instance: IsUnlocked reads
 * DungeonChestRommRerollButtonUnlocked and InternalOnUnlock calls
 * SetDungeonChestRoomRerollButtonUnlocked when the base Unlock runs.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "DungeonChestRerollButtonUnlockable", menuName = "ScriptableObjects/Unlockable/DungeonChestRerollButtonUnlockable")]
public class DungeonChestRerollButtonUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.DungeonChestRommRerollButtonUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetDungeonChestRoomRerollButtonUnlocked();
    }
}
