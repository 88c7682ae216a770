/*
 * Unlockable tracking ShopSmallUpgradeUnlocked in SavedInfo.Instance: IsUnlocked reads it, and
 * InternalOnUnlock calls the matching setter inside the base Unlock.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ShopSmallUpgradeUnlockable", menuName = "ScriptableObjects/Unlockable/ShopSmallUpgradeUnlockable")]
public class ShopSmallUpgradeUnlockable : Unlockable
{
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.ShopSmallUpgradeUnlocked;
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetShopSmallUpgradeUnlocked();
    }
}
