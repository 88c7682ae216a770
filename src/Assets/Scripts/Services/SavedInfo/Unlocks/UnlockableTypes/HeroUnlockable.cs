/*
 * Unlockable for a hero stored in SavedInfo by _heroInfo.Index; its icon is the hero's portrait
 * rather than the base sprite.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "HeroUnlockable", menuName = "ScriptableObjects/Unlockable/Hero")]
public class HeroUnlockable : Unlockable
{
    [SerializeField]
    private HeroInfo _heroInfo;
    public override Sprite Icon => _heroInfo.PortraitImage;
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.IsHeroUnlock(_heroInfo.Index);
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetHeroUnlock(_heroInfo.Index);
    }
    public override LocalizedString GetLocalizedName()
    {
        // Sets the name parameter on the shared _name on each call, so the localized text can
        // insert the hero's name.
        _name.AddOrSetParameter("name", _heroInfo.Name);
        return _name;
    }
}
