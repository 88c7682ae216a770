/*
 * Unlockable mapped to the objective-room coins flag in SavedInfo.Instance; IsUnlocked reads it
 * and InternalOnUnlock sets it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CoinsOnObjectiveRoom", menuName = "ScriptableObjects/Unlockable/CoinsOnObjectiveRoom")]
public class CoinsOnObjectiveRoomUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.CoinsOnObjectiveRoomsUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.UnlockCoinsOnObjectiveRooms();
    }
}
