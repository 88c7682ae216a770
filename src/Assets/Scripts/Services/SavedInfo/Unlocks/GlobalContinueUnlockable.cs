/*
 * Unlocked once SavedInfo's global continue count reaches _count; unlocking passes _count to
 * SetGlobalContinueUnlockedCount.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "GlobalContinueUnlockable", menuName = "ScriptableObjects/Unlockable/GlobalContinueUnlockable")]
public class GlobalContinueUnlockable : Unlockable
{
    /// <summary>
    /// Threshold: with 2, a saved count of 1 reads as locked, and 2 or more as unlocked.
    /// </summary>
    [SerializeField]
    private int _count = 1;

    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.GlobalContinueUnlockedCount >= _count;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetGlobalContinueUnlockedCount(_count);
    }
}
