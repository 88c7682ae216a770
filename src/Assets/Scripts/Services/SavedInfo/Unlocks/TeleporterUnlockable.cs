/*
 * Unlockable for teleporters: IsUnlocked reads SavedInfo.Instance.TeleportersUnlocked, and
 * InternalOnUnlock calls UnlockTeleporters when the base Unlock proceeds.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "TeleporterUnlockable", menuName = "ScriptableObjects/Unlockable/Teleporter")]
public class TeleporterUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.TeleportersUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.UnlockTeleporters();
    }
}
