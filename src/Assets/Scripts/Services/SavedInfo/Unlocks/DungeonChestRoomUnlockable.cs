/*
 * Unlockable mirroring DungeonChestRoomUnlocked in SavedInfo.Instance; the base class handles
 * conditions and cost, and this class only reads and sets that flag.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "DungeonChestRoomUnlockable", menuName = "ScriptableObjects/Unlockable/DungeonChestRoomUnlockable")]
public class DungeonChestRoomUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.DungeonChestRoomUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetDungeonChestRoomUnlocked();
    }
}
