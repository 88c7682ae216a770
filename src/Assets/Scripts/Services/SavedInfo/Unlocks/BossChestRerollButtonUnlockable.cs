/*
 * Unlockable whose state is a flag on SavedInfo.Instance: IsUnlocked reads it, and the base Unlock
 * calls InternalOnUnlock to set it after the checks and payment.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "BossChestRerollButtonUnlockable", menuName = "ScriptableObjects/Unlockable/BossChestRerollButtonUnlockable")]
public class BossChestRerollButtonUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.BossChestRerollButtonUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetBossChestRerollUnlockedRerollButtonUnlocked();
    }
}
