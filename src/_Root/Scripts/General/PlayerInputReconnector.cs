/*
 * Reattaches players to replacement devices by listening to Input System device changes. When a
 * device is removed, the player whose handler used it is remembered together with that device.
 * When a device is added, each remembered pair is tried in order, and the first player that
 * accepts it gets the new device and is dropped from the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputReconnector : MonoBehaviour
{
    private List<(PlayerInputHandler input, InputDevice device)> _disconnectedDevices;

    private void Awake()
    {
        _disconnectedDevices = new List<(PlayerInputHandler, InputDevice)>();
        InputSystem.onDeviceChange += OnDeviceChange;
    }
    private void OnDestroy()
    {
        InputSystem.onDeviceChange -= OnDeviceChange;
    }

    private void OnDeviceChange(InputDevice device, InputDeviceChange change)
    {
        if(change == InputDeviceChange.Removed)
        {
            Debug.Log($"Removed device: {device.GetInfoString()}");
            // Players are found through the heroes in Globals; a removed device that no handler
            // owns is only logged.
            var player = Globals.Instance.GetAllHeroes().Select(h => h.PlayerInputHandler).FirstOrDefault(p => p.Devices.Contains(device));
            if (player != null)
            {
                Debug.Log($"Player #{player.PlayerId} lost his device. ");
                _disconnectedDevices.Add((player, device));
            }
            else
            {
                Debug.Log("Device removed but was not linked to a player.");
            }
        }

        if(change == InputDeviceChange.Added)
        {
            Debug.Log($"Added device: {device.GetInfoString()}");
            if (!_disconnectedDevices.Any())
            {
                Debug.Log("No player disconnected to replace");
            }
            
            foreach (var (playerInput, oldDevice) in _disconnectedDevices)
            {
                Debug.Log($"Try to replace device of {playerInput.PlayerId}.");
                if (playerInput.ReplaceDeviceIfPossible(oldDevice, device))
                {
                    Debug.Log("Replace device: success");
                    _disconnectedDevices.Remove((playerInput, oldDevice));
                    // Breaking gives the device to one player only, and stops the loop right after
                    // the list is changed during iteration.
                    break;   
                }

                Debug.Log("Replace device: failed");
            }
        }
    }       
}
