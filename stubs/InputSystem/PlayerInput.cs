// Stand-in for UnityEngine.InputSystem.PlayerInput (Input System): a player with its paired devices and its actions, limited to those devices while enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum PlayerNotifications
    {
        SendMessages,
        BroadcastMessages,
        InvokeUnityEvents,
        InvokeCSharpEvents
    }

    public class PlayerInput : MonoBehaviour
    {
        public const int InvalidPlayerIndex = -1;

        private static readonly List<PlayerInput> s_AllActivePlayers = new List<PlayerInput>();

        // What PlayerInput.Instantiate hands to the player being created, taken in its Awake.
        private static int s_InitPlayerIndex = InvalidPlayerIndex;
        private static int s_InitSplitScreenIndex = -1;
        private static string s_InitControlScheme;
        private static InputDevice[] s_InitPairWithDevices;

        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultControlScheme;
        [SerializeField] private string m_DefaultActionMap;
        [SerializeField] private PlayerNotifications m_NotificationBehavior;

        [NonSerialized] private InputDevice[] _devices = new InputDevice[0];
        [NonSerialized] private InputActionMap _currentActionMap;
        [NonSerialized] private bool _inputActive;

        static PlayerInput()
        {
            Engine.ResetDone += () =>
            {
                s_AllActivePlayers.Clear();
                s_InitPairWithDevices = null;
            };
        }

        public static ReadOnlyArray<PlayerInput> all => s_AllActivePlayers.ToArray();

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value)
                {
                    return;
                }
                bool active = _inputActive;
                DeactivateInput();
                m_Actions = value;
                _currentActionMap = null;
                if (active)
                {
                    ActivateInput();
                }
            }
        }

        public ReadOnlyArray<InputDevice> devices => _devices;

        public int playerIndex { get; private set; } = InvalidPlayerIndex;

        public int splitScreenIndex { get; private set; } = -1;

        public string currentControlScheme { get; private set; }

        public string defaultControlScheme
        {
            get => m_DefaultControlScheme;
            set => m_DefaultControlScheme = value;
        }

        public string defaultActionMap
        {
            get => m_DefaultActionMap;
            set => m_DefaultActionMap = value;
        }

        public PlayerNotifications notificationBehavior
        {
            get => m_NotificationBehavior;
            set => m_NotificationBehavior = value;
        }

        public InputActionMap currentActionMap
        {
            get => _currentActionMap;
            set
            {
                _currentActionMap?.Disable();
                _currentActionMap = value;
                if (_inputActive)
                {
                    _currentActionMap?.Enable();
                }
            }
        }

        public bool inputIsActive => _inputActive;

        public bool hasMissingRequiredDevices => false;

        public static PlayerInput GetPlayerByIndex(int playerIndex) => s_AllActivePlayers.FirstOrDefault(p => p.playerIndex == playerIndex);

        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, InputDevice pairWithDevice = null)
        {
            return Instantiate(prefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevice != null ? new[] { pairWithDevice } : null);
        }

        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, params InputDevice[] pairWithDevices)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException(nameof(prefab));
            }
            s_InitPlayerIndex = playerIndex;
            s_InitSplitScreenIndex = splitScreenIndex;
            s_InitControlScheme = controlScheme;
            s_InitPairWithDevices = pairWithDevices;
            try
            {
                GameObject instance = Object.Instantiate(prefab);
                return instance.GetComponentInChildren<PlayerInput>();
            }
            finally
            {
                s_InitPlayerIndex = InvalidPlayerIndex;
                s_InitSplitScreenIndex = -1;
                s_InitControlScheme = null;
                s_InitPairWithDevices = null;
            }
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (m_Actions == null)
            {
                Debug.LogError($"Cannot switch to actions '{mapNameOrId}'; input is not enabled on '{name}'");
                return;
            }
            InputActionMap map = m_Actions.FindActionMap(mapNameOrId);
            if (map == null)
            {
                Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'");
                return;
            }
            currentActionMap = map;
        }

        public void SwitchCurrentControlScheme(params InputDevice[] devices)
        {
            _devices = devices ?? new InputDevice[0];
            ApplyDevices();
        }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            currentControlScheme = controlScheme;
            SwitchCurrentControlScheme(devices);
            return true;
        }

        public void ActivateInput()
        {
            _inputActive = true;
            if (m_Actions == null)
            {
                return;
            }
            ApplyDevices();
            if (_currentActionMap == null && !string.IsNullOrEmpty(m_DefaultActionMap))
            {
                _currentActionMap = m_Actions.FindActionMap(m_DefaultActionMap);
            }
            if (_currentActionMap != null)
            {
                _currentActionMap.Enable();
            }
            else
            {
                m_Actions.Enable();
            }
        }

        public void DeactivateInput()
        {
            _inputActive = false;
            m_Actions?.Disable();
        }

        private void ApplyDevices()
        {
            if (m_Actions != null)
            {
                m_Actions.devices = _devices;
                if (!string.IsNullOrEmpty(currentControlScheme))
                {
                    InputControlScheme? scheme = m_Actions.FindControlScheme(currentControlScheme);
                    m_Actions.bindingMask = scheme.HasValue ? InputBinding.MaskByGroup(scheme.Value.bindingGroup) : (InputBinding?)null;
                }
            }
        }

        private void Awake()
        {
            playerIndex = s_InitPlayerIndex >= 0 ? s_InitPlayerIndex : NextFreePlayerIndex();
            splitScreenIndex = s_InitSplitScreenIndex;
            currentControlScheme = s_InitControlScheme ?? m_DefaultControlScheme;
            if (s_InitPairWithDevices != null)
            {
                _devices = s_InitPairWithDevices.Where(d => d != null).ToArray();
            }
        }

        private void OnEnable()
        {
            if (!s_AllActivePlayers.Contains(this))
            {
                s_AllActivePlayers.Add(this);
            }
            ActivateInput();
            PlayerInputManager.instance?.NotifyPlayerJoined(this);
        }

        private void OnDisable()
        {
            s_AllActivePlayers.Remove(this);
            DeactivateInput();
            PlayerInputManager.instance?.NotifyPlayerLeft(this);
        }

        private static int NextFreePlayerIndex()
        {
            int index = 0;
            while (s_AllActivePlayers.Any(p => p.playerIndex == index))
            {
                index++;
            }
            return index;
        }
    }
}
