/*
 * Unlockable for a HeroSkinInfo, whose locked state is stored per skin in SavedInfo.Instance.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "SkinUnlockable", menuName = "ScriptableObjects/Unlockable/Skin")]
public class SkinUnlockable : Unlockable
{
    [SerializeField]
    private HeroSkinInfo _skinInfo;
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.IsSkinUnlocked(_skinInfo);
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetSkinUnlocked(_skinInfo);
    }
    public override LocalizedString GetLocalizedName()
    {
        // Hero-specific skins get a combined name from the Default table's A_:_B entry, with A the
        // hero's name and B the skin's; other skins use the skin name alone.
        if (_skinInfo.OnlyForHero)
        {
            LocalizedString name = new LocalizedString("Default", "A_:_B");
            name.AddOrSetParameter("A", _skinInfo.OnlyForHero.Name);
            name.AddOrSetParameter("B", _skinInfo.Name);
            return name;
        }

        return _skinInfo.Name;
    }
    public override LocalizedString GetUnlockConditionLocalizedString()
    {
        // Keeps the base order: failing condition first, then the money message, then null.
        var condition = base.GetUnlockConditionLocalizedString();
        return condition;
    }
}
