/*
 * Unlockable for the dungeon first-room item flag in SavedInfo.Instance: IsUnlocked reads it, and
 * InternalOnUnlock sets it after the base Unlock's checks and payment.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "DungeonFirstRoomItemUnlockable", menuName = "ScriptableObjects/Unlockable/DungeonFirstRoomItemUnlockable")]
public class DungeonFirstRoomItemUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.DungeonFirstRoomItemUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetDungeonFirstRoomItemUnlocked();
    }
}
