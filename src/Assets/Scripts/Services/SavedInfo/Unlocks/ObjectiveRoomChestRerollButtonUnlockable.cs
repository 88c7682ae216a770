/*
 * Unlockable for the objective-room chest reroll button, stored as a SavedInfo.Instance flag;
 * IsUnlocked reads it and InternalOnUnlock, run from the base Unlock, sets it.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ObjectiveRoomChestRerollButtonUnlockable", menuName = "ScriptableObjects/Unlockable/ObjectiveRoomChestRerollButtonUnlockable")]
public class ObjectiveRoomChestRerollButtonUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.ObjectiveRoomChestRerollButtonUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetObjectiveRoomChestRerollButtonUnlocked();
    }
}
