/*
 * Counts as unlocked while the saved extra reroll count is at least the configured amount, and
 * unlocking passes that amount to SetAdditionalReroll.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AdditionalRerollUnlockable", menuName = "ScriptableObjects/Unlockable/AdditionalReroll")]
public class AdditionalRerollUnlockable : Unlockable
{
    [SerializeField] private int _amount = 1;

    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.AdditionalReroll >= _amount;
    }

    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetAdditionalReroll(_amount);
    }
}
