/*
 * Unlockable backed by the coins-on-boss flag in SavedInfo.Instance, which IsUnlocked reads and
 * InternalOnUnlock sets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CoinsOnBoss", menuName = "ScriptableObjects/Unlockable/CoinsOnBoss")]
public class CoinsOnBossUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.CoinsOnBossUnlocked;
    }

    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.UnlockCoinsOnBoss();
    }
}
