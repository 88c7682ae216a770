/*
 * Unlockable that exposes SavedInfo.Instance.ShopBigUpgradeUnlocked as its state and sets it from
 * InternalOnUnlock once the base Unlock has passed its checks.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ShopBigUpgradeUnlockable", menuName = "ScriptableObjects/Unlockable/ShopBigUpgradeUnlockable")]
public class ShopBigUpgradeUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.ShopBigUpgradeUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetShopBigUpgradeUnlocked();
    }
}
