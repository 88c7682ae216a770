/*
 * Unlockable for an IndicatorImage: its icon and name come from the indicator itself, and its
 * locked state is stored per indicator in SavedInfo.Instance.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "IndicatorUnlockable", menuName = "ScriptableObjects/Unlockable/Indicator")]
public class IndicatorUnlockable : Unlockable
{
    [SerializeField]
    private IndicatorImage _indicator;
    public override Sprite Icon => _indicator.Image;
    public override bool IsUnlocked()
    {
        return SavedInfo.Instance.IsIndicatorUnlocked(_indicator);
    }
    protected override void InternalOnUnlock()
    {
        SavedInfo.Instance.SetIndicatorUnlocked(_indicator);
    }
    /// <summary>
    /// Ignores the base _name field.
    /// </summary>
    public override LocalizedString GetLocalizedName()
    {
        return _indicator.Name;
    }
}
