/*
 * Fills one upgrade card from a hero and an upgrade. SetAmelioration sets the icon, localized
 * title and description. It then styles the background, icon background, shine, particles and
 * stars from the synergy level and color found for the given weapon name, or else for the hero.
 * SetCount shows a stack count. While the card is enabled, each title text update schedules a
 * layout rebuild at the end of the frame so the card resizes to the new text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Coffee.UIEffects;
using DG.Tweening;
using UnityEngine.Events;

public class HeroAmeliorationUIOnSelect : MonoBehaviour
{
    /// <summary>
    /// Styling for each synergy level, indexed directly by SynergyInfo.Level.
    /// </summary>
    [System.Serializable]
    private class SynergyDetail
    {
        public Sprite BackgroundSprite = default;
        public Sprite BackgroundIconSprite = default;
        public bool EnableShining = default;
    }

    [Header("Images")]
    [SerializeField] private Image _backgroundImage = default;
    [SerializeField] private Image _iconBackgroundImage = default;
    [SerializeField] private Image _iconImage = default;
    [SerializeField] private Transform _starsParent = default;
    [SerializeField] private Image[] _stars = default;

    [Header("Text")]
    [SerializeField] private RectTransform _textParent = default;
    [SerializeField] private TMP_Text _title = default;
    [SerializeField] private TMP_Text _description = default;
    [SerializeField] private bool _displayDescription = true;
    [SerializeField] private TMP_Text _countText;

    [Header("Effects")]
    [SerializeField] private UIShiny _uiShiny = default;
    [SerializeField] private ParticleSystem _particleSystem = default;

    [Header("Synergies")]
    [SerializeField] private SynergyDetail[] _synergyDetails = default;

    private Hero _hero = default;
    private HeroAmelioration _heroAmelioration = default;

    private void OnEnable()
    {
        _title.GetLocalizedStringEvent().OnUpdateString.AddListener(OnTitleChanged);
    }

    private void OnDisable()
    {
        _title.GetLocalizedStringEvent().OnUpdateString.RemoveListener(OnTitleChanged);
    }

    public void UpdateDescriptionWithCurrentValues()
    {
        if (_displayDescription)
        {
            // SetAmelioration must have run first, since this reads the stored hero and upgrade.
            _description.SetLocalizedString(_heroAmelioration.GetEvaluatedDescriptionWithCurrentValues(_hero));
        }
        else
        {
            _description.SetLocalizedString(null);
        }
    }

    public void SetAmelioration(Hero hero, HeroAmelioration heroAmelioration, string weaponName = null)
    {
        _hero = hero;

        _heroAmelioration = heroAmelioration;

        // Renaming the GameObject to the upgrade name lets the list panel find an existing card by
        // name.
        name = heroAmelioration.name;

        _iconImage.sprite = heroAmelioration.Icon;
        _title.SetLocalizedString(heroAmelioration.NameLocalizedString);

        UpdateDescriptionWithCurrentValues();

        SynergyInfo synergyInfo;
        // A weapon name takes precedence over the hero when choosing which synergy to show.
        if(weaponName != null)
        {
            synergyInfo = heroAmelioration.GetSynergyForWeapon(weaponName);
        }
        else
        {
            synergyInfo = heroAmelioration.GetSynergyForHero(hero);
        }

        // Level must be a valid index into _synergyDetails; for example, level 2 uses the third
        // entry.
        SynergyDetail details = _synergyDetails[synergyInfo.Level];
        Color synergyColor = synergyInfo.Color;
        _title.color = ColorUtils.Lighten(synergyColor, 0.75f);
        _backgroundImage.sprite = details.BackgroundSprite;
        _backgroundImage.color = ColorUtils.Darken(synergyColor, 0.2f);
        _iconBackgroundImage.sprite = details.BackgroundIconSprite;
        _iconBackgroundImage.color = synergyColor;
        _uiShiny.enabled = details.EnableShining;

        // Change particles
        _particleSystem.textureSheetAnimation.SetSprite(0, synergyInfo.ParticleImage);
        _particleSystem.SetStartColor(synergyColor);

        // Display stars
        if (_starsParent)
        {
            for (int i = 0; i < _stars.Length; i++)
            {
                Image star = _stars[i];
                // Shows Level + 1 stars, so level 0 shows one star and level 2 shows three; any
                // extra stars are hidden.
                star.gameObject.SetActive(i < synergyInfo.Level + 1);
                star.color = ColorUtils.Lighten(synergyColor, 0.25f);
            }
        }
    }

    public void SetCount(int count)
    {
        if (!_countText)
        {
            Debug.LogWarning("No countText specified");
            return;
        }

        // For example, count 3 shows "X3", and the counter object is activated here.
        _countText.text = string.Format("X{0}", count);
        _countText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deferring the rebuild to the end of the frame runs it after the title text has changed, so
    /// the layout measures the new text.
    /// </summary>
    private void OnTitleChanged(string a)
    {
        // Hot fix
        CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, () =>
        {
            UpdateSize();
        });
    }

    /// <summary>
    /// The text parent is rebuilt before the card, so the card's size is computed from text that is
    /// already positioned.
    /// </summary>
    private void UpdateSize()
    {
        // Fix positions
        LayoutRebuilder.ForceRebuildLayoutImmediate(_textParent.ToRectTransform());

        // Fix size
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.ToRectTransform());
    }

    public bool AreStarsDisplayed()
    {
        // Without a stars parent, the stars are reported as hidden and SetStarsDisplayed does
        // nothing.
        if (!_starsParent)
            return false;

        return _starsParent.gameObject.activeSelf;
    }

    public void SetStarsDisplayed(bool displayed)
    {
        if (!_starsParent)
            return;

        _starsParent.gameObject.SetActive(displayed);
    }
}
