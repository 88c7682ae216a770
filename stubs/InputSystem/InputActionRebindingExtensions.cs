// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (Input System): display strings of an action's bindings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default, string group = null)
        {
            InputBinding? mask = group != null ? InputBinding.MaskByGroup(group) : (InputBinding?)null;
            return Join(action, mask, options);
        }

        public static string GetBindingDisplayString(this InputAction action, InputBinding bindingMask, InputBinding.DisplayStringOptions options = default)
        {
            return Join(action, bindingMask, options);
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = default)
        {
            return GetBindingDisplayString(action, bindingIndex, out _, out _, options);
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, out string deviceLayoutName, out string controlPath, InputBinding.DisplayStringOptions options = default)
        {
            List<InputBinding> bindings = action.m_Bindings;
            if (bindingIndex < 0 || bindingIndex >= bindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex));
            }
            InputBinding binding = bindings[bindingIndex];
            if (binding.isComposite)
            {
                deviceLayoutName = null;
                controlPath = null;
                return string.Join("/", CompositeParts(bindings, bindingIndex).Select(p => p.ToDisplayString(options)));
            }
            InputControlPath.ToHumanReadableString(binding.effectivePath, out deviceLayoutName, out controlPath);
            return binding.ToDisplayString(options);
        }

        public static int GetBindingIndex(this InputAction action, string group = null, string path = null)
        {
            InputBinding mask = new InputBinding { groups = group, path = path };
            return action.m_Bindings.FindIndex(b => b.Matches(mask));
        }

        public static int GetBindingIndex(this InputAction action, InputBinding bindingMask)
        {
            return action.m_Bindings.FindIndex(b => b.Matches(bindingMask));
        }

        // Every binding that passes the mask, composites shown by their parts, joined with " | ".
        private static string Join(InputAction action, InputBinding? mask, InputBinding.DisplayStringOptions options)
        {
            List<InputBinding> bindings = action.m_Bindings;
            List<string> shown = new List<string>();
            for (int i = 0; i < bindings.Count; i++)
            {
                InputBinding binding = bindings[i];
                if (binding.isPartOfComposite)
                {
                    continue;
                }
                if (binding.isComposite)
                {
                    List<InputBinding> parts = CompositeParts(bindings, i).Where(p => !mask.HasValue || p.Matches(mask.Value)).ToList();
                    if (parts.Count > 0)
                    {
                        shown.Add(string.Join("/", parts.Select(p => p.ToDisplayString(options))));
                    }
                    continue;
                }
                if (!mask.HasValue || binding.Matches(mask.Value))
                {
                    shown.Add(binding.ToDisplayString(options));
                }
            }
            return string.Join(" | ", shown.Where(s => !string.IsNullOrEmpty(s)));
        }

        private static IEnumerable<InputBinding> CompositeParts(List<InputBinding> bindings, int compositeIndex)
        {
            for (int i = compositeIndex + 1; i < bindings.Count && bindings[i].isPartOfComposite; i++)
            {
                yield return bindings[i];
            }
        }
    }
}
