/*
 * Coordinates the full-screen pause and select menus with the overlay canvas, the room selector
 * and the UI input actions. Awake creates the actions, routes Pause and ToggleMinimap to the
 * menus, and subscribes to both menus' display and hide events. Showing either menu hides the room
 * selector and overlay, adds a zero time-scale modifier and disables the UI actions. Hiding a menu
 * undoes each of those steps.
 */
using System;
using Modifiers;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;

public class GlobalGameUIs : MonoBehaviour
{
    [SerializeField] private PauseMenu _pausePanel;
    [SerializeField] private SelectMenu _selectMenu;
    [SerializeField] private InGameCanvas _gameOverlayCanvas;
    [SerializeField] private RoomUISelecter _roomUISelecter;

    [Header("Action binder")]
    [SerializeField]
    private GameObject _pausePanelOnSelectPanel;
    [SerializeField]
    private GameObject _pausePanelOnStartPanel;

    /// <summary>
    /// Passed as the keeper when time is paused, so hiding a menu or destroying this object clears
    /// only these modifiers.
    /// </summary>
    private ModifiersKeeper _timeModifier;

    private PlayerActions _playerActions;

    public InGameCanvas GameOverlayCanvas => _gameOverlayCanvas;
    public RoomUISelecter RoomUISelecter => _roomUISelecter;

    private void Awake()
    {
        _playerActions = new PlayerActions();
        _playerActions.AdvancedUIActions.Pause.performed += OnPause;
        _playerActions.AdvancedUIActions.ToggleMinimap.performed += OnToggleMinimap;
        _playerActions.AdvancedUIActions.Enable();

        _timeModifier = new ModifiersKeeper();
        _pausePanel.OnHide += OnHideFullScreenMenu;
        _selectMenu.OnHide += OnHideFullScreenMenu;
        _pausePanel.OnDisplay += OnDisplayFullScreenMenu;
        _selectMenu.OnDisplay += OnDisplayFullScreenMenu;
    }

    private void OnDestroy()
    {
        _playerActions?.Dispose();
        // Clearing here keeps a pause added by an open menu from staying on the time scaler after
        // this object is gone.
        _timeModifier.ClearAllInstantiated();
    }

    private void OnDisable()
    {
        _playerActions?.AdvancedUIActions.Disable();
    }

    private void OnEnable()
    {
        _playerActions?.AdvancedUIActions.Enable();
    }

    /// <summary>
    /// Each call adds a hidden entry under the key, and ShowGlobalUI removes every entry with that
    /// key, so one show undoes several hides.
    /// </summary>
    public void HideGlobalUI(string key, int order = 0)
    {
        _gameOverlayCanvas.VisibilityStack.AddSet(false, key, order);
    }

    public void ShowGlobalUI(string key)
    {
        _gameOverlayCanvas.VisibilityStack.RemoveAll(key);
    }

    private void OnDisplayFullScreenMenu()
    {
        _roomUISelecter.Hide();

        // Both menus use the SelectMenu key, so hiding either menu removes this entry.
        _gameOverlayCanvas.VisibilityStack.AddSet(false, key: nameof(SelectMenu));
        Globals.Instance.TimeScaler.TimeModifiers.AddSet(0f, modifiersKeeper: _timeModifier);
        _playerActions.AdvancedUIActions.Disable();
    }

    private void OnHideFullScreenMenu()
    {
        _roomUISelecter.Show();

        _gameOverlayCanvas.VisibilityStack.RemoveAll(nameof(SelectMenu));
        _timeModifier.ClearAllInstantiated();
        _playerActions.AdvancedUIActions.Enable();
    }

    public void DisplayMinimap(bool withTeleporters, Hero triggeringSource)
    {
        _selectMenu.Display(withTeleporters, triggeringSource);
    }

    private void OnPause(InputAction.CallbackContext obj)
    {
        // With the select menu open, the key closes it; otherwise the pause panel toggles with the
        // start-panel object.
        if (_selectMenu.IsDisplay)
        {
            _selectMenu.ToggleMenu();
        }
        else
        {
            _pausePanel.ToggleDisplay(_pausePanelOnStartPanel);
        }
    }

    private void OnToggleMinimap(InputAction.CallbackContext obj)
    {
        if (_selectMenu.IsDisplay)
        {
            _selectMenu.ToggleMenu();
        }
        else
        {
            // Differs from OnPause only in the object passed to the pause panel.
            _pausePanel.ToggleDisplay(_pausePanelOnSelectPanel);
        }
    }
}
