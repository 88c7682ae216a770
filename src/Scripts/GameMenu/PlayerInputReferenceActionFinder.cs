/*
 * Maps actions referenced from any asset onto matching actions of a private PlayerActions
 * instance, first by id and then by map-qualified name, and enables each one it finds. SetDevices
 * limits that instance to one user's devices, so its actions only read those devices. Dispose
 * disables and destroys it, and the returned actions must not be used after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

/// <summary>
/// Finds, in a PlayerActions of its own, the actions that InputActionReferences name, and enables them,
/// so that each user gets its own actions, limited to the devices it is given.
/// </summary>
public class PlayerInputReferenceActionFinder : IDisposable
{
    /// <summary>
    /// One asset per finder, so two finders never share action state or device limits.
    /// </summary>
    private readonly PlayerActions _playerActions = new PlayerActions();

    public InputAction FindAction(InputActionReference reference, bool throwIfNotFound = false)
    {
        InputAction referenced = reference.action;
        InputAction action = null;
        if (referenced != null)
        {
            // Each PlayerActions parses the same JSON with fixed ids, so a reference into any
            // instance resolves by id to this finder's copy.
            action = _playerActions.asset.FindAction(referenced.id);
            if (action == null)
            {
                // Falls back to "map/action" because names such as Cancel or Move exist in several
                // maps, and a bare name could pick the wrong one.
                string path = referenced.actionMap != null ? $"{referenced.actionMap.name}/{referenced.name}" : referenced.name;
                action = _playerActions.FindAction(path);
            }
        }

        if (action == null)
        {
            if (throwIfNotFound)
            {
                throw new ArgumentException($"No action of PlayerActions for the reference '{reference.name}'", nameof(reference));
            }
            return null;
        }

        // Enables just this action; the rest of its map stays as it was unless it is found too.
        action.Enable();
        return action;
    }

    public IEnumerable<InputAction> FindActions(IEnumerable<InputActionReference> references, bool throwIfNotFound = false)
    {
        // ToArray runs every lookup, enable and throw now rather than when the result is
        // enumerated; misses become null entries unless throwing.
        return references.Select(r => FindAction(r, throwIfNotFound)).ToArray();
    }

    public void SetDevices(IEnumerable<InputDevice> devices)
    {
        // Copies the devices into a new array; null lifts the limit.
        _playerActions.devices = devices == null ? null : new ReadOnlyArray<InputDevice>(devices.ToArray());
    }

    public void Dispose()
    {
        // Disables first, since PlayerActions.Dispose only destroys the asset.
        _playerActions.Disable();
        _playerActions.Dispose();
    }
}
