/*
 * Manages tab buttons, each paired with a panel, and shows one panel at a time. Clicks and the
 * switch-left and switch-right input actions all route to DisplayPanel. DisplayPanel hides the
 * previous tab's panel and restores its stored button and text color, then highlights the new tab,
 * shows its panel, plays a sound and raises OnChangeTab. The input actions are enabled only while
 * this component is enabled and are disposed on destroy.
 */
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TabsPanel : MonoBehaviour
{
    [SerializeField]
    private ButtonToPanel[] _buttonToPanels;
    [SerializeField]
    private Color _tabSelectedColor;
    [SerializeField]
    private Color _textNormalColor = Color.white;
    [SerializeField]
    private Color _textSelectedColor = Color.black;

    [Header("Sounds")]
    [SerializeField]
    private AudioClip _changeTabSound;

    private PlayerActions _playerActions;
    private ButtonToPanel _currentlyDisplay;
    /// <summary>
    /// Normal color of the current tab's button before it was highlighted, restored when another
    /// tab is chosen. Only one value is kept, so it always belongs to _currentlyDisplay.
    /// </summary>
    private Color _previousButtonColor;

    public System.Action OnChangeTab;

    void Awake()
    {
        foreach (var buttonToPanel in _buttonToPanels)
        {
            // Each lambda captures its own foreach variable, so each button opens its own pair.
            buttonToPanel.Button.onClick.AddListener(() => DisplayPanel(buttonToPanel));
        }

        _playerActions = new PlayerActions();
        _playerActions.AdvancedUIActions.SwitchTabLeft.performed += _ => SwitchTab(-1);
        _playerActions.AdvancedUIActions.SwitchTabRight.performed += _ => SwitchTab(1);
        // Needs at least one pair, because an empty array throws here. Showing the first tab also
        // plays the tab sound.
        DisplayPanel(_buttonToPanels[0]);
    }

    private void OnDestroy()
    {
        _playerActions?.Dispose();
    }

    void OnEnable()
    {
        _playerActions.AdvancedUIActions.Enable();
    }

    void OnDisable()
    {
        _playerActions.AdvancedUIActions.Disable();
    }

    private void SwitchTab(int offset)
    {
        // Switching past either end is ignored rather than wrapping around. Example: with three
        // tabs and the last one shown, offset +1 gives 3, which is out of range, so nothing
        // changes.
        int currentIndex = _currentlyDisplay != null ? _buttonToPanels.IndexOf(_currentlyDisplay) : 0;
        int indexToSwitch = currentIndex + offset;
        Debug.Log($"Current index: {currentIndex}, want to display {indexToSwitch}");
        if (indexToSwitch < 0 || indexToSwitch >= _buttonToPanels.Length)
        {
            return;
        }
        var panelToDisplay = _buttonToPanels[indexToSwitch];
        DisplayPanel(panelToDisplay);
    }

    private void DisplayPanel(ButtonToPanel buttonToPanel)
    {
        // Reselecting the current tab returns early, so no sound plays and no event fires.
        if (_currentlyDisplay == buttonToPanel)
            return;
        if (_currentlyDisplay != null)
        {
            _currentlyDisplay.Panel.SetActive(false);
            _currentlyDisplay.Button.SetColor(_previousButtonColor, ButtonExtension.ColorKind.NormalColor);
            _currentlyDisplay.Button.GetText().color = _textNormalColor;
            if (_currentlyDisplay.Button.TryGetComponent(out ButtonEffectOnActive currentButtonEffect))
            {
                // Lets the button's own effect reset its text color again once the tab is no
                // longer selected. The effect is turned off below for the newly selected tab, so
                // the selected text color is kept.
                currentButtonEffect.DoTextColorReset = true;
            }
        }
        _currentlyDisplay = buttonToPanel;
        // Has to be read before the SetColor call below overwrites the normal color.
        _previousButtonColor = _currentlyDisplay.Button.colors.normalColor;
        _currentlyDisplay.Button.SetColor(_tabSelectedColor, ButtonExtension.ColorKind.NormalColor);
        _currentlyDisplay.Button.GetText().color = _textSelectedColor;
        if (_currentlyDisplay.Button.TryGetComponent(out ButtonEffectOnActive buttonEffect))
        {
            buttonEffect.DoTextColorReset = false;
        }

        _currentlyDisplay.Panel.gameObject.SetActive(true);

        GlobalSounds.Instance.UISounds.PlaySound(_changeTabSound);
        OnChangeTab?.Invoke();
    }

    public void DisplayPanel(int index)
    {
        // The index is not range-checked here.
        DisplayPanel(_buttonToPanels[index]);
    }

    public void DisplayPanel(GameObject panel)
    {
        // Logs an error and changes nothing when the panel belongs to no pair.
        int index = GetIndexOfPanel(panel);
        if (index < 0)
        {
            Debug.LogError("No index for the panel " + panel.name + ".");
            return;
        }
        DisplayPanel(index);
    }

    public int GetIndexOfPanel(GameObject panel)
    {
        return _buttonToPanels.IndexOf(p => p.Panel == panel);
    }

    [System.Serializable]
    private class ButtonToPanel
    {
        public Button Button;
        public GameObject Panel;
    }
}
