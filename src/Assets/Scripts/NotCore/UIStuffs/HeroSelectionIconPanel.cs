/*
 * Shows one hero portrait in the selection grid. It greys the icon and blackens the background
 * while SavedInfo reports the hero as locked, and it gives player indicators a parent to attach
 * to.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectionIconPanel : MonoBehaviour
{
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    public RectTransform IndicatorsParent;
    private HeroInfo _heroInfo;
    private Color _defaultBackgroundColor;
    private Color _defaultIconColor;

    /// <summary>
    /// Stores the Inspector colours as the unlocked look before the first UpdateDisplay, so locked
    /// heroes can be tinted without losing the originals.
    /// </summary>
    public void Initialize(HeroInfo heroInfo)
    {
        _defaultBackgroundColor = _backgroundImage.color;
        _defaultIconColor = _icon.color;
        _heroInfo = heroInfo;
        UpdateDisplay();
    }

    private void OnEnable()
    {
        // OnEnable can run before Initialize; the check skips the refresh until a hero is
        // assigned, then reapplies the lock state each time the panel shows again.
        if (_heroInfo)
        {
            UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        bool isUnLock = SavedInfo.Instance.IsHeroUnlock(_heroInfo.Index);

        _icon.sprite = _heroInfo.PortraitImage;
        _icon.color = isUnLock ? _defaultIconColor : Color.gray;
        _backgroundImage.color = isUnLock ? _defaultBackgroundColor : Color.black;
    }
}
