/*
 * Unlockable backed by ShopContinueUnlocked in SavedInfo.Instance; IsUnlocked reads the flag and
 * InternalOnUnlock sets it during the base Unlock.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ShopContinueUnlockable", menuName = "ScriptableObjects/Unlockable/ShopContinueUnlockable")]
public class ShopContinueUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.ShopContinueUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetShopContinueUnlocked();
    }
}
