/*
 * Holds a room panel's title and subtitle texts and owns the hero tooltip keeper that the setters
 * write to; the keeper is switched on and off in OnEnable and OnDisable. Titles are exchanged as
 * localized strings, so callers can read one back and change its parameters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class DefaultRoomUI : MonoBehaviour
{
    [SerializeField] private TMP_Text _titleText;
    [SerializeField] private TMP_Text _subTitleText;

    public InGameHeroTooltipKeeper InGameHeroTooltipKeeper { get; private set; } = new();

    private void OnEnable()
    {
        InGameHeroTooltipKeeper.SetActive(true);
    }

    private void OnDisable()
    {
        InGameHeroTooltipKeeper.SetActive(false);
    }

    public void SetTitle(LocalizedString localizedString)
    {
        _titleText.SetLocalizedString(localizedString);
    }

    public void SetSubTitle(LocalizedString localizedString)
    {
        _subTitleText.SetLocalizedString(localizedString);
    }

    public LocalizedString GetTitleLocalizedString()
    {
        return _titleText.GetLocalizedString();
    }

    public LocalizedString GetSubTitleLocalizedString()
    {
        return _subTitleText.GetLocalizedString();
    }

    public void SetTitleColor(Color color)
    {
        _titleText.color = color;
    }
}
