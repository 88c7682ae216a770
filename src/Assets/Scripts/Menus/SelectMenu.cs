/*
 * Shows and hides the minimap selection menu, using IsDisplay as a guard so repeated Display or
 * Hide calls do nothing. Display configures the Minimap (teleporter state, hero and preparation)
 * before playing the entry animation. When the menu is opened for one hero, Display disables the
 * input devices of every other hero under a named modifier key, and Hide removes that key from all
 * heroes. OnDisplay and OnHide fire after each real transition.
 */
using System;
using UnityEngine;

public class SelectMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject _selectPanel;
    [SerializeField]
    private GameObject _minimapPanel;
    [SerializeField]
    private Minimap _minimap;
    [SerializeField]
    private TweenEffectsPlayer _uiEffects;

    public Action OnDisplay;
    public Action OnHide;

    public bool IsDisplay { get; private set; }

    private void Awake()
    {
        _selectPanel.SetActive(false);
    }

    public void Display(bool withTeleportersEnabled = false, Hero hero = null)
    {
        if (IsDisplay)
            return;
        IsDisplay = true;
        _minimap.SetTeleporterEnabled(withTeleportersEnabled);
        _minimap.SetForHero(hero);
        _minimap.PrepareForDisplay();
        _uiEffects.PlayEntryAnimation();

        if (hero != null)
        {
            foreach (var h in Globals.Instance.GetAllHeroes())
            {
                if (h != hero)
                    h.PlayerInputHandler.FullDevicesEnableModifiers.AddSet(false, nameof(SelectMenu) + "FullDisabler");
            }
        }

        OnDisplay?.Invoke();
    }

    public void Hide()
    {
        if (!IsDisplay)
            return;
        IsDisplay = false;
        _uiEffects.PlayHideAnimation();

        // Removes the same key that Display adds, on all heroes, whether or not Display was given
        // a hero.
        foreach (var h in Globals.Instance.GetAllHeroes())
            h.PlayerInputHandler.FullDevicesEnableModifiers.RemoveAll(nameof(SelectMenu) + "FullDisabler");

        OnHide?.Invoke();
    }

    public void ToggleMenu()
    {
        if (!IsDisplay)
        {
            // Toggling always opens without a hero and with teleporters disabled.
            Display();
        }
        else
        {
            Hide();
        }
    }
}
