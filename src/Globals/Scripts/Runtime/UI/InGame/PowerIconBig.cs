/*
 * Shows one power of a hero (its main power, or its dash power when configured) as rich text: the
 * input icon, the power icon, an optional name, the charge count and an optional cooldown. SetHero
 * picks the power, and SetPower moves the usage-count, max-count and stack-full subscriptions onto
 * it. Each change redraws the text, and count changes and refusals also spawn a pop text. For the
 * main power it follows the hero's power replacements and can hide itself when the hero has none.
 */
using System;
using UnityEngine;
using Modifiers;
using static Modifiers.ModifierStack<int>;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class PowerIconBig : MonoBehaviour
{
    [SerializeField] TMP_Text _powerText;
    [SerializeField] Hero _hero;
    [SerializeField] bool _textIfNoItem;
    [SerializeField] bool _displayPowerName = true;
    [SerializeField] bool _displayChargeCountIfOne = true;
    
    [SerializeField] bool _displayCooldown = false;
    [SerializeField] GameObject _popTextPrefab;
    [SerializeField] bool _hideIfNoPower = false;
    [SerializeField] bool _dashPower = false;

    Power _power;

    /** Whether a cooldown time is currently displayed and needs refreshing **/
    bool _cooldownTimeDisplayed;

    string _controlBalise;
    GameObject _oldPopTextGO;

    void Start() 
    {
        SetHero(_hero);
        if (_displayPowerName)
        {
            // Only needed when the localized name is shown; OnDestroy removes the handler either
            // way, which does nothing for a C# event handler that was never added.
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        }
    }

    void OnDestroy()
    {
        UnsubscribeToCurrentHero();

        LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
    }

    private void OnLocaleChanged(Locale locale)
    {
        UpdateText();
    }

    public void SetHero(Hero hero)
    {
        // Unsubscribing first also keeps handlers from being attached twice when SetHero is called
        // again with the same hero.
        if (_hero != null)
        {
            // Unsubscribe from current hero events before replacing by new hero

            UnsubscribeToCurrentHero();
        }

        _hero = hero;
        
        if(_hero)
        {
            _controlBalise = ControlsCode.GetIconBaliseFor(_dashPower ? _hero.PlayerInputHandler.DashAction : _hero.PlayerInputHandler.PowerAction);

            if(_dashPower)
            {
                SetPower(_hero.GetDashPower());
            } else { 
                SetPower(_hero.GetMainPower());

                // Only the main-power icon follows power replacement; the dash icon keeps the dash
                // power it got here.
                _hero.OnPowerReplaced += OnPowerReplaced;
            }

            UpdateDisplay();
        }
    }

    /// <summary>
    /// Shows or hides this object according to whether the hero has a main power, but only when
    /// _hideIfNoPower is set, a hero is bound and this is not the dash icon.
    /// </summary>
    private void UpdateDisplay()
    {
        if (!_hideIfNoPower)
        {
            return;
        }

        if (!_hero)
        {
            return;
        }

        if (_dashPower)
        {
            return;
        }

        gameObject.SetActive(_hero.GetMainPower() != null);
    }

    void UnsubscribeToCurrentHero()
    {
        if(_hero)
        {
            _hero.OnPowerReplaced -= OnPowerReplaced;
        }

        if (_power)
        {
            _power.OnUsageCountChanged -= OnUsageCountChanged;
            _power.MaxUsageCountModifiers.OnStackChanged -= OnMaxUsageCountChanged;
            _power.OnPowerStackRefusedBecauseFull -= OnPowerStackRefusedBecauseFull;
        }
    }

    void UpdateText()
    {
        if(! _power)
        {
            _powerText.text = _textIfNoItem ? "<color=red>No item</color>" : "";
            return;
        }

        var spriteBalise = TMPTextUtils.GetBaliseForSprite(_powerText, _power.Icon, true);

        // Only display charge count if greater than one
        var chargeCount = _power.GetUsageCount();
        var chargeCountText = "";
        // With _displayChargeCountIfOne off, 1 charge shows no count, while 3 of 5 shows "x3/5".
        if(_displayChargeCountIfOne || chargeCount > 1)
        {
            chargeCountText = $"x{chargeCount}/{_power.GetModifiedMaxUsageCount()}";
        }

        var powerName = "";
        if(_displayPowerName)
        {
            powerName = _power.LocalizedName.GetLocalizedString() + " ";
        }
        
        var cooldownText = "";
        if (_displayCooldown)
        {
            if (_power.CanBeApply())
            {
                _cooldownTimeDisplayed = false;
                cooldownText = " Ready";
            } else
            {
                _cooldownTimeDisplayed = true;
                // Remaining cooldown rounded to two decimals; for example, 1.237 is shown as "
                // (1.24)".
                cooldownText = $" ({Math.Round(_power.GetCooldownTimeLeft(), 2)})";
            }
        }

        // The input icon is drawn at 60% and the power icon at 125% of the font size, followed by
        // the name, the red charge count and the cooldown.
        _powerText.text = 
            TMPTextUtils.GetBalizeForSize(_powerText.fontSize * 0.6f) + _controlBalise + "</size>"
            + TMPTextUtils.GetBalizeForSize(_powerText.fontSize * 1.25f) + spriteBalise + "</size>" 
            + powerName + "<color=red>" + chargeCountText + "</color>"
            + cooldownText
            ;
    }

    void PopText(string text, Color? color = null)
    {
        if (!_popTextPrefab)
        {
            return;
        }
        // Keeps only one pop text at a time by destroying the previous one before spawning the
        // next.
        if(_oldPopTextGO)
        {
            GameObjectFactory.Destroy(_oldPopTextGO, 0, false);
        }

        var popTextGO = GameObjectFactory.Instantiate(_popTextPrefab, transform, GameObjectFactory.PositionType.Original);
        popTextGO.transform.ToRectTransform().anchoredPosition = Vector3.zero;

        var popText = popTextGO.GetComponent<PopText>();
        popText.SetText(text);
        // With no color given, the hero's main color is used, which needs a hero to be bound.
        popText.SetColor(color ?? _hero.GetColorInfoData().MainColor);

        _oldPopTextGO = popTextGO;
    }

    /// <summary>
    /// Item2 is the new power and may be null; SetPower unsubscribes from the replaced one.
    /// </summary>
    void OnPowerReplaced(object a, (Power, Power) powers)
    {
        SetPower(powers.Item2);

        // Pop the new power, if any
        if (powers.Item2)
        {
            PopText($"{powers.Item2.LocalizedName.GetLocalizedString()} +{powers.Item2.GetUsageCount()}");
        }
    }

    void SetPower(Power power)
    {
        if (_power)
        {

            _power.OnUsageCountChanged -= OnUsageCountChanged;
            _power.MaxUsageCountModifiers.OnStackChanged -= OnMaxUsageCountChanged;
            _power.OnPowerStackRefusedBecauseFull -= OnPowerStackRefusedBecauseFull;
        }

        _power = power;

        if (_power)
        {
            _power.OnUsageCountChanged += OnUsageCountChanged;
            _power.MaxUsageCountModifiers.OnStackChanged += OnMaxUsageCountChanged;
            _power.OnPowerStackRefusedBecauseFull += OnPowerStackRefusedBecauseFull;
        }
        UpdateText();
        UpdateDisplay();
    }

    void OnUsageCountChanged(Power power, int delta)
    {
        // Zero or positive deltas get a "+" sign; negative ones already carry "-".
        var signPrefix = delta >= 0 ? "+" : "";
        PopText($"{power.LocalizedName.GetLocalizedString()} {signPrefix}{delta}");
        UpdateText();
        UpdateDisplay();
    }

    void OnMaxUsageCountChanged(ModifierStack<int> stack, OnStackChangedEventArgs args)
    {
        UpdateText();
    }

    void OnPowerStackRefusedBecauseFull(Power power)
    {
        this.PopText($"{new LocalizedString("Default", "POWER_CANT_TAKE_MORE").GetLocalizedString()}", Color.red);
    }

    /// <summary>
    /// While cooldown display is on, the text is rebuilt every frame so the countdown stays
    /// current.
    /// </summary>
    private void Update()
    {
        // Refresh cooldown
        if (_displayCooldown || _cooldownTimeDisplayed)
            UpdateText();
    }
}
