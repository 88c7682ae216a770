/*
 * Binds one player's input devices to a PlayerActions set and forwards the input to the Hero on
 * the same object. Initialize supplies the devices and player id, and Start then builds actions
 * limited to those devices and hooks shoot, reload, power, take and dash callbacks. Movement is
 * read every FixedUpdate and aiming every Update, either by a mouse ray hitting a horizontal plane
 * or by a stick direction turned by the camera's yaw. Two modifier stacks decide whether the
 * component and its devices are enabled, and a zero time scale pushes a disabling modifier.
 * ReplaceDeviceIfPossible swaps a lost device for a new one of the same layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class PlayerInputHandler : MonoBehaviour
{
    /// <summary>
    /// Move is set to 2, so no member has the value 1 and the members after Move count up from 2;
    /// GetInputAction maps each member to its action.
    /// </summary>
    public enum InputActionType
    {
        Take,
        Move = 2,
        Target,
        Shoot,
        Reload,
        Power,
        Dash,
        DisplayMinimap,
        MoveSelection,
        ValidateSelection,
        SkipCinematic,
        MinimapNavigationMove
    }
    
    [SerializeField, Tooltip("In case we use the mouse")] private CursorInfo _aimCursor;

    public int PlayerId => _playerId;
    private int _playerId;
    public event Action<PlayerInputHandler> OnDeviceChanged;

    private PlayerActions _playerActions;
    private Hero _hero;

    private InputDevice[] _devices;
    public InputDevice[] Devices => _devices;

    /// <summary>
    /// Set by Initialize from the shared manager for this player id.
    /// </summary>
    public GamepadShaker GamepadShaker;

    public Modifiers.ModifierStack<bool> EnableModifiers;
    /// <summary>
    /// Modifier added while time is paused; it is null otherwise, so at most one pause modifier is
    /// on the stack.
    /// </summary>
    private Modifiers.Modifier<bool> EnablePauseModifier;

    public Modifiers.ModifierStack<bool> FullDevicesEnableModifiers;

    public bool IsUsingMouse
    {
        get { return _devices == null ? false : _devices.Any(d => d.IsMouseKeyboardDevice()); }
    }
    
    public InputDeviceKind InputDeviceKind => _devices == null ? InputDeviceKind.None : _devices.GetInputDeviceKind();

    public InputAction TakeAction => _playerActions.Hero.Take;
    public InputAction MoveAction => _playerActions.Hero.Move;
    /// <summary>
    /// Mouse players aim with an absolute screen position and others with a directional value; the
    /// choice follows the current devices.
    /// </summary>
    public InputAction TargetAction => IsUsingMouse ? _playerActions.Hero.TargetAbsolute : _playerActions.Hero.TargetDelta;
    public InputAction ShootAction => _playerActions.Hero.Shoot;
    public InputAction ReloadAction => _playerActions.Hero.Reload;
    public InputAction PowerAction => _playerActions.Hero.Power;
    public InputAction DashAction => _playerActions.Hero.Dash;
    
    public InputAction DisplayMinimapAction => _playerActions.AdvancedUIActions.ToggleMinimap;
    public InputAction MoveSelectionAction => _playerActions.AdvancedUIActions.MoveSelection;
    public InputAction ValidateSelectionAction => _playerActions.AdvancedUIActions.ValidateSelection;
    
    public InputAction SkipCinematicAction => _playerActions.Cinematic.Skip;
    
    public InputAction MinimapNavigationMoveAction => _playerActions.MapNavigation.Move;
    
    public InputAction GetInputAction(InputActionType type)
    {
        switch (type)
        {
            case InputActionType.Take:
                return TakeAction;
            case InputActionType.Move:
                return MoveAction; 
            case InputActionType.Target:
                return TargetAction; 
            case InputActionType.Shoot:
                return ShootAction; 
            case InputActionType.Reload:
                return ReloadAction;
            case InputActionType.Power:
                return PowerAction;
            case InputActionType.Dash:
                return DashAction;
            case InputActionType.DisplayMinimap:
                return DisplayMinimapAction;
            case InputActionType.MoveSelection:
                return MoveSelectionAction;
            case InputActionType.ValidateSelection:
                return ValidateSelectionAction;
            case InputActionType.SkipCinematic:
                return SkipCinematicAction;
            case InputActionType.MinimapNavigationMove:
                return MinimapNavigationMoveAction;
            default:
                // Any value without a case throws.
                throw new NotImplementedEnumException(type);
        }
    }

    private void Awake()
    {
        _hero = GetComponent<Hero>();

        EnableModifiers = new Modifiers.ModifierStack<bool>();
        EnableModifiers.OnStackChanged += OnEnableModifierChanged;
        
        FullDevicesEnableModifiers = new Modifiers.ModifierStack<bool>();
        FullDevicesEnableModifiers.OnStackChanged += OnFullDevicesEnableModifiersChanged;

        // When Globals or its TimeScaler is absent, pause handling is not hooked.
        var timeScaler = Globals.Instance?.TimeScaler;
        if (timeScaler)
        {
            timeScaler.OnTimeScaleChange += OnTimeScaleChange;
        }
    }
    
    private void OnEnableModifierChanged(Modifiers.ModifierStack<bool> a, Modifiers.ModifierStack<bool>.OnStackChangedEventArgs __)
    {
        // Setting enabled runs OnEnable or OnDisable, which turn the Hero action map and the aim
        // cursor on or off.
        enabled = EnableModifiers.Compute(true, true);
    }
    
    private void OnFullDevicesEnableModifiersChanged(Modifiers.ModifierStack<bool> a, Modifiers.ModifierStack<bool>.OnStackChangedEventArgs args)
    {
        var enable = FullDevicesEnableModifiers.Compute(true, true);
        // Devices are switched only when the computed value actually changes from the previous
        // one.
        if (enable != args.PreviousStackChangeComputedValue)
        {
            foreach (var device in Devices)
            {
                if (enable)
                {
                    InputSystem.EnableDevice(device);
                }
                else
                {
                    InputSystem.DisableDevice(device);
                }
            }
        }
    }

    /// <summary>
    /// Start builds the action set from _devices, so this needs to run before it.
    /// </summary>
    public void Initialize(InputDevice[] devices, int playerId)
    {
        _devices = devices;
        _playerId = playerId;
        GamepadShaker = GamepadShakersManager.Instance.GetAndAddIfNecessary(playerId);
        GamepadShaker.SetDevice(_devices);
    }

    private void Start()
    {
        // Limiting the actions to these devices keeps this player from reacting to other players'
        // devices.
        _playerActions = new PlayerActions()
        {
            devices = new ReadOnlyArray<InputDevice>(_devices)
        };
        
        _playerActions.Hero.Shoot  .performed += OnShootStart;
        _playerActions.Hero.Shoot  .canceled  += OnShootReleased;
        _playerActions.Hero.Reload .performed += OnReload;
        _playerActions.Hero.Power  .performed += OnPower;
        _playerActions.Hero.Take   .performed += OnTake;
        _playerActions.Hero.Dash   .performed += OnDash;
        
        // Only the Hero map is enabled here; the other maps are exposed through properties for
        // callers to enable.
        _playerActions.Hero.Enable();
    }

    private void OnDestroy()
    {
        _playerActions?.Dispose();

        var timeScaler = Globals.Instance?.TimeScaler;
        if (timeScaler)
        {
            timeScaler.OnTimeScaleChange -= OnTimeScaleChange;
        }
    }

    private void ShowAimCursor()
    {
        // The cursor takes the hero's main color before it is queued with the shared
        // CursorManager.
        _aimCursor.Color = _hero.GetColorInfo().MainColor;
        CursorManager.Instance.Enqueue(_aimCursor);
    }

    private void UpdateTargetAbsolute()
    {
        if (!_playerActions.Hero.enabled)
        {
            return;
        }
        
        if (!IsUsingMouse)
        {
            return;
        }
        
        if (Camera.main == null)
        {
            return;
        }

        Vector2 targetAbsolutePosition = _playerActions.Hero.TargetAbsolute.ReadValue<Vector2>();
        // With the screen flipped horizontally, x is mirrored so the ray matches what the player
        // sees; e.g. on a 1920-wide screen, x = 100 becomes 1820.
        if (Globals.Instance.ScreenFlipper.IsFlipped)
        {
            targetAbsolutePosition = new Vector2(Screen.width - targetAbsolutePosition.x, targetAbsolutePosition.y);
        }

        Ray shootRay = Camera.main.ScreenPointToRay(targetAbsolutePosition);
        // The plane is horizontal at the weapon's shoot start height, so the aim point lies at
        // that height; the look direction is then flattened to y = 0.
        Plane shootPlane = new(Vector3.up, GetComponent<WeaponParent>().GetShootStartPosition());
       
        // When the ray misses the plane, the look direction keeps its previous value.
        if (shootPlane.Raycast(shootRay, out var distance))
        {
            Vector3 shootPoint = shootRay.GetPoint(distance);
            _hero.SetLookAtDirection((shootPoint - _hero.transform.position).WithY(0));      
        }
    }
    
    private void UpdateTargetDelta()
    {
        if (!_playerActions.Hero.enabled)
        {
            return;
        }
        
        if (IsUsingMouse)
        {
            return;
        }
        
        if (Camera.main == null)
        {
            return;
        }
        
        Vector2 value = _playerActions.Hero.TargetDelta.ReadValue<Vector2>();
        Vector3 direction = PlayerInputToWorld(value);
        _hero.SetLookAtDirection(direction);
    }
    
    
    /// <summary>
    /// Camera-relative wanted move, or zero when there is no main camera.
    /// </summary>
    public Vector3 GetWantedMove()
    {
        var value = _playerActions.Hero.Move.ReadValue<Vector2>();
        return PlayerInputToWorld(value);
    }

    private void UpdateMove()
    {
        _hero.Movable.Move(GetWantedMove());
    }
    
    /// <summary>
    /// Movement runs at the physics rate, while aiming runs every frame in Update.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateMove();
    }

    private void Update()
    {
        UpdateTargetAbsolute();
        UpdateTargetDelta();
    }

    private void OnReload(InputAction.CallbackContext obj)
    {        
        Weapon weapon = _hero.GetActiveWeapon();
        // Reloading with no active weapon first tries to take one, and only range weapons reload.
        if(weapon == null)
        {
            _hero.TakeWeapon();
            weapon = _hero.GetActiveWeapon();
        }
        
        if(weapon is RangeWeapon rangeWeapon)
        {
            rangeWeapon.StartReload();
        }      
    }
 
    private void OnPower(InputAction.CallbackContext obj)
    {
        _hero.GetMainPower()?.Apply();
    }
    
    private void OnShootStart(InputAction.CallbackContext obj)
    {
        // Shooting first makes the hero take a weapon, and attacks only if that succeeds.
        if (_hero.TakeWeapon())
        {
            _hero.GetActiveWeapon().StartAttack();
        }
    }
    
    private void OnShootReleased(InputAction.CallbackContext obj)
    {           
        if (_hero.GetActiveWeapon())
        {
            _hero.GetActiveWeapon().ReleaseAttack();
        }
    }
    
    private Vector3 PlayerInputToWorld(Vector2 v)
    {
        if (!Camera.main)
        {
            return Vector3.zero;
        }
        
        // Only the camera's yaw is applied, so camera pitch neither tilts nor shortens the result.
        return Quaternion.Euler(0, Camera.main.transform.rotation.eulerAngles.y, 0) * v.ToVector3WithY0();
    }
    
    private void OnTake(InputAction.CallbackContext obj)
    {
        if (_hero.IsTakeableAvailable())
        {
            _hero.TakeTakeableDrop();
        }
    }
    
    private void OnDash(InputAction.CallbackContext obj)
    {       
        _hero.GetDashPower().Apply();
    }
    
    private void OnEnable()
    {
        // Before Start runs, _playerActions is null and the Hero map is enabled later in Start
        // instead.
        _playerActions?.Hero.Enable();
        // The aim cursor is shown only for keyboard-and-mouse players, and removed again in
        // OnDisable.
        if (_devices != null && _devices.GetInputDeviceKind() == InputDeviceKind.KeyboardMouse)
        {
            ShowAimCursor();
        }
    }

    private void OnDisable()
    {
        _playerActions?.Hero.Disable();
        if (_devices.GetInputDeviceKind() == InputDeviceKind.KeyboardMouse)
        {
            CursorManager.Instance.Dequeue(_aimCursor);
        }
    }

    /// <summary>
    /// The new device must have the same layout as the old one, and oldDevice is expected to be one
    /// of this player's devices.
    /// </summary>
    public bool ReplaceDeviceIfPossible(InputDevice oldDevice, InputDevice device)
    {
        if (oldDevice.layout != device.layout)
        {
            return false;
        }

        int index = _devices.IndexOf(oldDevice);
        _devices[index] = device;
        // Reassigning the device array binds the actions to the new device; the shaker follows it
        // and gives a short shake as feedback.
        _playerActions.devices = new ReadOnlyArray<InputDevice>(_devices);
        GamepadShaker.SetDevice(_devices);
        GamepadShaker.Shake(0.25f, 0.25f, 0.25f);
        OnDeviceChanged?.Invoke(this);
        return true;
    }
    
    private void OnTimeScaleChange(float timeScale)
    {
        // A zero time scale adds a single false modifier, which disables the handler; any other
        // scale removes it.
        if (timeScale == 0)
        {
            if (EnablePauseModifier == null)
            {
                EnablePauseModifier = EnableModifiers.AddSet(false);
            }
        }
        else if (EnablePauseModifier != null)
        {
            EnableModifiers.Remove(EnablePauseModifier);
            EnablePauseModifier = null;
        }
    }
}
