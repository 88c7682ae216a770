/*
 * Fills one debrief stat card with a localized title, a subtitle and a value, all drawn in white.
 * When _changeColor is set, the background takes the player's main color darkened by 0.4 for the
 * best result or by 0.8 otherwise. The shiny effect runs only on the best card.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Coffee.UIEffects;
using DG.Tweening;

public class DebriefHeroCard : UnityEngine.MonoBehaviour
{
    [SerializeField] private bool _changeColor = true;

    [SerializeField] private Image _backgroundImage;

    [SerializeField] private TMP_Text _title;
    [SerializeField] private TMP_Text _subTitle;
    [SerializeField] private TMP_Text _value;
    [SerializeField] private UIShiny _shiny;

    public void Initialize(ColorInfoData color, LocalizedString title, string subTitle, string value, bool isBest)
    {
        if(_changeColor)
        {
            _backgroundImage.color = isBest ? color.MainColor.Darken(0.4f) : color.MainColor.Darken(0.8f);
        }
        Color titleColor = Color.white;
        _title.color = titleColor;
        _subTitle.color = titleColor;
        _value.color = titleColor;
        _title.SetLocalizedString(title);
        _subTitle.text = subTitle;
        _value.text = value;
        _shiny.enabled = isBest;
    }
}
