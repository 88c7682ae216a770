/*
 * Shows the power held by a PowerChest as a colored panel with its localized name, usage count and
 * icon, and redraws when the locale changes; it hides itself when the chest has no power.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class PowerChestUI : MonoBehaviour, IChestUISpawnableObject
{
    [SerializeField] 
    private Image _panel;
    [SerializeField]
    private TMP_Text _text;
    private PowerChest _powerChest;

    private void Awake()
    {
        // Unsubscribed in OnDestroy so the static event holds no destroyed instance.
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
    }
    private void OnDestroy()
    {
        LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }
    public void SetChest(Chest chest)
    {
        // Throws an InvalidCastException for any chest that is not a PowerChest.
        _powerChest = (PowerChest)chest;
    }
    private void OnLocaleChanged(Locale locale)
    {
        UpdateDisplay();
    }

    public void SetColor(Color color)
    {
        // The text is the hero color brightened by 1.5; the panel is that color halved with alpha
        // 0.666.
        _text.color = color.Multiply(1.5f);
        _panel.GetComponent<Image>().color = color.Multiply(0.5f).CloneWithAlpha(0.666f);
    }

    public void SetEmpty()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateDisplay()
    {
        var power = _powerChest.Power;
        if (!power)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);

        string name = _powerChest.Power.LocalizedName.GetLocalizedString();
        // Usage counts above 1 add a red suffix such as (X3); the second line embeds the icon
        // sprite at size 30.
        if (power.GetUsageCount() > 1)
        {
            name += $" <color=red>(X{power.GetUsageCount()})</color>";
        }
        _text.text = $"{name}\r\n<size=30>{_text.GetBaliseForSprite(power.Icon)}</size>";

        LayoutRebuilder.ForceRebuildLayoutImmediate(_panel.transform.ToRectTransform());
    }

    public void PlayRerollAnimation()
    {
        Debug.LogWarning("No reroll animation on power chest.");
    }

    public void OnSetChestTooltip(LocalizedString localizedString)
    {
    }
}
