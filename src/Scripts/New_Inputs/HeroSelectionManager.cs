/*
 * Runs the hero-selection lobby. One shared PlayerActions instance listens for join and cancel
 * input from any device, and each newly seen device is assigned to the first waiting
 * HeroSelectionPanel. Panels report readiness changes back through events, which keep AllChose up
 * to date and raise OnAllPlayerChose or OnAllPlayerChoseCancel when it flips. Removing a device
 * sends its panel back to waiting. ValidateSelection ends the flow: it stops accepting input,
 * finalizes the panels, saves their choices ordered by player index, toggles the configured scene
 * objects and disables the actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class HeroSelectionManager : MonoBehaviour {
    [SerializeField] private GameObject[] _toActivateWhenAllSelected;
    [SerializeField] private GameObject[] _toDeactivateWhenAllSelected;
    [SerializeField] private GameObject[] _toDestroyWhenAllSelected;

    [SerializeField] private IntroMenuHandler _introMenuHandler;

    [SerializeField] private GameObject[] _heroSelectionModels;
    public GameObject[] HeroSelectionModels => _heroSelectionModels;

    [Header("Sounds"), SerializeField] private AudioClip _joinSound;
    [SerializeField] private AudioClip _leaveSound;

    [SerializeField] private List<HeroSelectionPanel> _selectionsPanels;
    public List<HeroSelectionPanel> SelectionsPanels => _selectionsPanels;


    private PlayerActions _allPlayerActions;

    
    /// <summary>
    /// The action set is created on first access and reused afterwards, so Awake, the enable and
    /// disable hooks and OnDestroy all work on the same instance.
    /// </summary>
    private PlayerActions AllPlayerActions {
        get {
            if (_allPlayerActions == null) {
                _allPlayerActions = new PlayerActions();
            }
            return _allPlayerActions;
        }
    }
    
    public InputAction JoinAction => AllPlayerActions.CharacterSelectionMenu.ChooseCharacter;
    public bool AllChose { get; private set; }

    private bool _waitSelection = false;

    public event Action OnAllPlayerChose;
    public event Action OnAllPlayerChoseCancel;

    void Awake() {
        InputSystem.onDeviceChange += OnDeviceChange;

        AllPlayerActions.CharacterSelectionMenu.ChooseCharacter.performed += OnJoin;
        AllPlayerActions.CharacterSelectionMenu.Cancel.performed += OnCancel;
        AllPlayerActions.CharacterSelectionMenu.Enable();
        _waitSelection = true;
        // Panels receive indexes in list order starting at 0, so the third panel in
        // _selectionsPanels gets 2.
        int i = 0;
        foreach (HeroSelectionPanel selectionPanel in _selectionsPanels) {
            selectionPanel.Initialize(this, i++);
            selectionPanel.OnBecomeReady += OnPlayerReady;
            selectionPanel.OnReadyCanceled += OnPlayerReadyCanceled;
            selectionPanel.OnLeave += OnLeave;
        }
    }


    private void OnEnable() {
        Debug.Log("Selection Manager Enabled");
        AllPlayerActions?.CharacterSelectionMenu.Enable();
    }

    private void OnDisable() {
        Debug.Log("Selection Manager Disabled");
        AllPlayerActions?.CharacterSelectionMenu.Disable();
    }

    private void OnDestroy() {
        InputSystem.onDeviceChange -= OnDeviceChange;
        AllPlayerActions?.Dispose();
    }

    private void OnPlayerReadyCanceled(HeroSelectionPanel a) {
        UpdateAllChose();
    }

    private void OnPlayerReady(HeroSelectionPanel a) {
        UpdateAllChose();
    }

    private void OnLeave(HeroSelectionPanel a) {
        GlobalSounds.Instance.UISounds.PlayImportantSound(_leaveSound);
    }

    /// <summary>
    /// Only removals are handled. The panel whose device list contains the removed device goes back
    /// to waiting, and if no active panel owns it the change is just logged.
    /// </summary>
    private void OnDeviceChange(InputDevice device, InputDeviceChange change) {
        if (change == InputDeviceChange.Removed) {
            HeroSelectionPanel selection = GetActiveSelections().FirstOrDefault(s => s.Devices.Contains(device));
            if (selection == null) {
                Debug.Log("No selecter found for device " + device.name);
                return;
            }
            selection.SetAsWait();
        }
    }

    void OnJoin(InputAction.CallbackContext context) {
        // Joins are ignored once ValidateSelection has cleared _waitSelection.
        if (!_waitSelection) return;
        var device = context.control.device;

        // A device already owned by an active panel cannot join a second panel.
        foreach (HeroSelectionPanel activeSelection in GetActiveSelections()) {
            if (activeSelection.Devices.Contains(context.control.device)) {
                return;
            }
        }
        Debug.Log(
            $"On player joined: {context.control.displayName}. Device: {device.displayName} - {device.name} - {device.description}");
        // Waiting panels are filled in list order, so the earliest waiting panel gets the new
        // player.
        var nextSelection = _selectionsPanels.FirstOrDefault(s=>s.IsWaiting);
        
        
        if (nextSelection == null) {
            Debug.LogWarning("No selecter available. Already 4 players?");
            return;
        }
        IEnumerable<InputDevice> inputDevices = device.Yield();

        // A mouse or keyboard press hands every mouse/keyboard device to the same panel, so those
        // devices together count as one player.
        if (device.IsMouseKeyboardDevice()) {
            inputDevices = InputSystem.devices.Where(d =>d.IsMouseKeyboardDevice()) ;
        }

        nextSelection.SetPlayerJoined(inputDevices.ToArray());

        GlobalSounds.Instance.UISounds.PlayImportantSound(_joinSound);
        
        UpdateAllChose();
    }

    private void UpdateAllChose() {
        // With no active panels the result is false, so an empty lobby never counts as all chosen.
        bool newAllChose = GetActiveSelections().Any() && GetActiveSelections().All(s => s.IsReady);

        // The events fire only when the state actually changes, not on every readiness update.
        if(newAllChose == AllChose) return;

        if (!newAllChose) {
            AllChose = false;
            OnAllPlayerChoseCancel?.Invoke();
            return;
        }
        
        AllChose = true;
        OnAllPlayerChose?.Invoke();
    }

    /// <summary>
    /// Does nothing after validation or when no intro menu handler is assigned.
    /// </summary>
    private void OnCancel(InputAction.CallbackContext callbackContext) {
        if (!_waitSelection) return;
        if (!_introMenuHandler) return;

        bool anyWithControl =
            GetActiveSelections().Any(s => s.Devices.Contains(callbackContext.control.device));
        // Only a cancel from a device that no active panel owns resets every panel to waiting and
        // leaves the menu. A cancel from a joined device does nothing here.
        if (!anyWithControl) {
            foreach (HeroSelectionPanel selectionPanel in _selectionsPanels) {
                selectionPanel.SetAsWait();
            }
             _introMenuHandler.PopMenu();
        }
    }

    /// <summary>
    /// This is a deferred query, so each enumeration re-checks IsWaiting on every panel.
    /// </summary>
    public IEnumerable<HeroSelectionPanel> GetActiveSelections() =>
        _selectionsPanels.Where(p => !p.IsWaiting);

    public void ValidateSelection() {
        _waitSelection = false;
        // activeSelections is enumerated twice, by the loop and by the save call, and each pass
        // re-evaluates which panels are active.
        var activeSelections = GetActiveSelections();
        foreach (HeroSelectionPanel activeSelection in activeSelections) {
            activeSelection.SetFinalValidation();
        }

        FindObjectOfType<HeroSelectionSave>().SetSelection(activeSelections.Select(s => new HeroSelectionSave.SelectionInfo() {
            InputDevices = s.Devices,
            SelectedIndex = s.SelectedHeroIndex,
            PlayerId = s.PlayerIndex,
            SelectedIndicatorName = s.SelectedIndicatorImage.InternalName,
            SelectedSkinName = s.SelectedSkin.InternalName
        }).OrderBy(s=>s.PlayerId));

        foreach (GameObject o in _toActivateWhenAllSelected) {
            o.SetActive(true);
        }
        foreach (GameObject o in _toDeactivateWhenAllSelected) {
            o.SetActive(false);
        }
        foreach (GameObject o in _toDestroyWhenAllSelected) {
            Destroy(o);
        }

        // Disables the whole action set, not only the selection map.
        AllPlayerActions.Disable();
    }
}
