/*
 * Listens for the Validate action of the DebriefPanel map, limited to one player's devices, and
 * uses it to step through the level panel. A press while the level-up animation runs skips it, and
 * a later press hides the panel. The action map is enabled and disabled with this component. The
 * prompt's "input" parameter is refreshed whenever the device set changes, including changes a
 * PlayerInputHandler reports.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace HeroGlobalLevels
{
    public class HeroLevelsValidateAction : MonoBehaviour
    {
        [SerializeField] private HeroLevelPanel _heroLevelPanel = null;
        [SerializeField] private TMP_Text _controlText = null;

        [SerializeField] private HeroLevelsUpProgressbarAnimation _levelsUpAnimation = null;

        private PlayerActions _playerAction;
        private PlayerInputHandler _playerInputHandler;

        private void Awake()
        {
            // SetDevices also creates the actions, so whichever of the two runs first builds them.
            if (_playerAction == null)
            {
                _playerAction = new PlayerActions();
            }

            _playerAction.DebriefPanel.Validate.performed += OnValidateLevel;

            UpdateControlText();
        }

        private void OnDestroy()
        {
            _playerAction?.Dispose();

            if (_playerInputHandler)
            {
                // Removes the subscription added in SetDevices(PlayerInputHandler).
                _playerInputHandler.OnDeviceChanged -= OnDeviceChanged;
            }
        }

        private void OnEnable()
        {
            _playerAction.DebriefPanel.Enable();
        }

        private void OnDisable()
        {
            _playerAction?.DebriefPanel.Disable();
        }

        public void SetDevices(IEnumerable<InputDevice> devices)
        {
            if (_playerAction == null)
            {
                _playerAction = new PlayerActions();
            }

            // The device list is copied into an array; a null list stays null.
            _playerAction.devices = devices?.ToArray();
            UpdateControlText();
        }

        public void SetDevices(PlayerInputHandler playerInputHandler)
        {
            SetDevices(playerInputHandler.Devices);

            // Stored so OnDestroy can unsubscribe from the handler.
            _playerInputHandler = playerInputHandler;
            playerInputHandler.OnDeviceChanged += OnDeviceChanged;
        }

        private void OnDeviceChanged(PlayerInputHandler handler)
        {
            SetDevices(handler.Devices);
        }

        private void UpdateControlText()
        {
            // The icon markup depends on the action's bindings for the current devices, so this
            // runs again after each device change.
            _controlText.GetLocalizedString().AddOrSetParameter("input", ControlsCode.GetIconBaliseFor(_playerAction.DebriefPanel.Validate));
        }

        private void OnValidateLevel(InputAction.CallbackContext context)
        {
            // The first press only skips a running animation; returning keeps that press from also
            // closing the panel.
            if (_levelsUpAnimation && _levelsUpAnimation.enabled && !_levelsUpAnimation.IsAnimationFinished)
            {
                _levelsUpAnimation.SetAnimationFinished();
                return;
            }

            if (_heroLevelPanel.IsShown())
            {
                _heroLevelPanel.Hide();
            }
        }
    }
}
