// Stand-in for UnityEngine.InputSystem.PlayerInput (Input System): a player with its paired devices and its actions, limited to those devices while enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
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

        public ReadOnlyArray<InputDevice> devices => _devices;

        public int playerIndex { get; private set; } = InvalidPlayerIndex;

        public int splitScreenIndex { get; private set; } = -1;

        public string currentControlScheme { get; private set; }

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
                // With no current map this enables the whole asset; the real PlayerInput enables
                // only its current map, and none when it has none.
                m_Actions.Enable();
            }
        }

        public void DeactivateInput()
        {
            _inputActive = false;
            // Disables the whole asset, where the real PlayerInput disables only its current map.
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
            // Devices come only from this pairing; given none, the real PlayerInput pairs
            // available devices that match a control scheme.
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
