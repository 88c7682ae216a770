/*
 * Unlockable that always reports itself as locked and unable to unlock, with the fixed
 * CONDITION_NOT_IMPL message as its condition text.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "NotImplementedUnlockable", menuName = "ScriptableObjects/Unlockable/NotImplementedUnlockable")]
public class NotImplementedUnlockable : Unlockable
{
    public override LocalizedString GetUnlockConditionLocalizedString()
    {
        return new LocalizedString("Unlockables", "CONDITION_NOT_IMPL");
    }
    public override bool CanUnlock()
    {
        return false;
    }
    public override bool IsUnlocked()
    {
        return false;
    }
    /// <summary>
    /// Reached only through Unlock with force set, since CanUnlock is always false; it throws
    /// NotImplementedException.
    /// </summary>
    protected override void InternalOnUnlock()
    {
        throw new NotImplementedException();
    }
}
