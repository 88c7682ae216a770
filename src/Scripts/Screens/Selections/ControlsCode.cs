using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

/// <summary>
/// Rich-text sprite tags of the controls bound to an action: one sprite a control, named "{device layout}_{control path}"
/// (e.g. "Gamepad_buttonSouth", "Keyboard_space", "Gamepad_leftStick_left") in the controls sprite asset.
/// </summary>
public static class ControlsCode
{
    private const string AllSeparator = "/";

    /// <summary>
    /// The sprite tag of the first binding of the action that the action's devices (its player's) can use; empty if none can.
    /// </summary>
    public static string GetIconBaliseFor(InputAction action)
    {
        return GetBindingIcons(action, true, false).FirstOrDefault() ?? "";
    }

    /// <summary>
    /// The sprite tags of every binding of the action, one per device kind, joined.
    /// </summary>
    /// <param name="onlyUsableDevices">Only the bindings that the action's connected devices can use.</param>
    /// <param name="tint">The sprites take the color of the text.</param>
    public static string GetIconBaliseForAll(this InputAction action, bool onlyUsableDevices = false, bool tint = false)
    {
        return string.Join(AllSeparator, GetBindingIcons(action, onlyUsableDevices, tint).Distinct());
    }

    // The icons of each binding (a composite's parts together), in the action's order.
    private static IEnumerable<string> GetBindingIcons(InputAction action, bool onlyUsableDevices, bool tint)
    {
        InputControl[] usableControls = onlyUsableDevices ? action.controls.ToArray() : null;
        InputBinding[] bindings = action.bindings.ToArray();
        for (int i = 0; i < bindings.Length; i++)
        {
            if (bindings[i].isPartOfComposite)
            {
                continue;
            }

            List<InputBinding> parts = new List<InputBinding>();
            if (bindings[i].isComposite)
            {
                for (int j = i + 1; j < bindings.Length && bindings[j].isPartOfComposite; j++)
                {
                    parts.Add(bindings[j]);
                }
            }
            else
            {
                parts.Add(bindings[i]);
            }

            if (usableControls != null)
            {
                parts = parts.Where(p => usableControls.Any(c => InputControlPath.Matches(p.effectivePath, c))).ToList();
            }

            if (parts.Count > 0)
            {
                yield return string.Concat(parts.Select(p => GetIconBalise(p.effectivePath, tint)));
            }
        }
    }

    private static string GetIconBalise(string path, bool tint)
    {
        InputControlPath.ToHumanReadableString(path, out string deviceLayoutName, out string controlPath);
        string spriteName = $"{deviceLayoutName}_{controlPath?.Replace('/', '_')}";
        return tint ? $"<sprite name=\"{spriteName}\" tint=1>" : $"<sprite name=\"{spriteName}\">";
    }
}
