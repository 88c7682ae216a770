// Stand-in for UnityEngine.InputSystem.InputBinding (Input System): a control path bound to an action, in control scheme groups.
using System;
using System.Linq;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public struct InputBinding : IEquatable<InputBinding>
    {
        public const char Separator = ';';

        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this.path = path;
            this.action = action;
            this.groups = groups;
            this.processors = processors;
            this.interactions = interactions;
            this.name = name;
            id = Guid.Empty;
            overridePath = null;
            isComposite = false;
            isPartOfComposite = false;
        }

        public string name { get; set; }

        public Guid id { get; set; }

        public string path { get; set; }

        public string overridePath { get; set; }

        public string effectivePath => overridePath ?? path;

        public string interactions { get; set; }

        public string processors { get; set; }

        public string groups { get; set; }

        public string action { get; set; }

        public bool isComposite { get; set; }

        public bool isPartOfComposite { get; set; }

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };

        // Whether this binding passes the mask: every field set in the mask must match (groups: one group in common).
        public bool Matches(InputBinding mask)
        {
            if (mask.path != null && !string.Equals(mask.path, effectivePath, StringComparison.OrdinalIgnoreCase) && !string.Equals(mask.path, path, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (mask.action != null && !string.Equals(mask.action, action, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (mask.name != null && !string.Equals(mask.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (mask.id != Guid.Empty && mask.id != id)
            {
                return false;
            }
            if (mask.groups != null)
            {
                string[] wanted = mask.groups.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                string[] own = (groups ?? "").Split(Separator, StringSplitOptions.RemoveEmptyEntries);
                if (!wanted.Any(w => own.Contains(w, StringComparer.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            return true;
        }

        public bool Equals(InputBinding other)
        {
            return string.Equals(effectivePath, other.effectivePath, StringComparison.OrdinalIgnoreCase) && interactions == other.interactions
                && processors == other.processors && groups == other.groups && action == other.action && name == other.name;
        }

        public override bool Equals(object obj) => obj is InputBinding other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(effectivePath?.ToLowerInvariant(), action, groups, name);

        public override string ToString() => $"{action}:{effectivePath}" + (string.IsNullOrEmpty(groups) ? "" : $" [{groups}]");
    }

    [Serializable]
    public struct InputControlScheme : IEquatable<InputControlScheme>
    {
        [Serializable]
        public struct DeviceRequirement
        {
            public string controlPath { get; set; }

            public bool isOptional { get; set; }

            public bool isOR { get; set; }
        }

        public InputControlScheme(string name, DeviceRequirement[] devices = null, string bindingGroup = null)
        {
            this.name = name;
            this.bindingGroup = bindingGroup ?? name;
            deviceRequirements = devices ?? new DeviceRequirement[0];
        }

        public string name { get; }

        public string bindingGroup { get; set; }

        public Utilities.ReadOnlyArray<DeviceRequirement> deviceRequirements { get; }

        /// <summary>
        /// Equal by name alone in this stub. Unity's InputControlScheme also compares the binding
        /// group and the device requirements.
        /// </summary>
        public bool Equals(InputControlScheme other) => string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is InputControlScheme other && Equals(other);

        public override int GetHashCode() => name?.ToLowerInvariant().GetHashCode() ?? 0;

        public override string ToString() => name;
    }
}
