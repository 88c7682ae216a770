// Stand-in for UnityEngine.InputSystem.InputActionAsset (Input System): action maps and control schemes, read from Unity's .inputactions JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IInputActionCollection2
    {
        /// <summary>
        /// The real asset also lists these maps through an actionMaps property. Here they are
        /// reached only through FindActionMap, FindAction and enumeration.
        /// </summary>
        private readonly List<InputActionMap> _actionMaps = new List<InputActionMap>();
        private readonly List<InputControlScheme> _controlSchemes = new List<InputControlScheme>();

        public event Action<InputAction.CallbackContext> actionTriggered;

        public ReadOnlyArray<InputControlScheme> controlSchemes => _controlSchemes.ToArray();

        public IEnumerable<InputBinding> bindings => _actionMaps.SelectMany(m => m.bindings);

        public ReadOnlyArray<InputDevice>? devices { get; set; }

        public InputBinding? bindingMask { get; set; }

        public static InputActionAsset FromJson(string json)
        {
            InputActionAsset asset = CreateInstance<InputActionAsset>();
            asset.LoadFromJson(json);
            return asset;
        }

        // Reads the maps (their actions and bindings) and the control schemes of the JSON, in place of what the asset held.
        public void LoadFromJson(string json)
        {
            Disable();
            _actionMaps.Clear();
            _controlSchemes.Clear();
            JObject root = JObject.Parse(json);
            name = (string)root["name"] ?? "";
            foreach (JObject mapJson in Items(root["maps"]))
            {
                InputActionMap map = new InputActionMap((string)mapJson["name"]);
                map.m_Id = (string)mapJson["id"] ?? map.m_Id;
                foreach (JObject actionJson in Items(mapJson["actions"]))
                {
                    InputActionType type = Enum.TryParse((string)actionJson["type"], true, out InputActionType parsed) ? parsed : InputActionType.Value;
                    InputAction action = new InputAction((string)actionJson["name"], type, null, (string)actionJson["interactions"], (string)actionJson["processors"], (string)actionJson["expectedControlType"]);
                    action.m_Id = (string)actionJson["id"] ?? action.m_Id;
                    map.AddAction(action);
                }
                foreach (JObject bindingJson in Items(mapJson["bindings"]))
                {
                    string actionName = (string)bindingJson["action"] ?? "";
                    int slash = actionName.LastIndexOf('/');
                    InputAction action = map.FindAction(slash >= 0 ? actionName.Substring(slash + 1) : actionName);
                    if (action == null)
                    {
                        continue;
                    }
                    InputBinding binding = new InputBinding((string)bindingJson["path"], action.name, (string)bindingJson["groups"], (string)bindingJson["processors"], (string)bindingJson["interactions"], (string)bindingJson["name"])
                    {
                        isComposite = (bool?)bindingJson["isComposite"] ?? false,
                        isPartOfComposite = (bool?)bindingJson["isPartOfComposite"] ?? false,
                        id = Guid.TryParse((string)bindingJson["id"], out Guid id) ? id : Guid.Empty
                    };
                    action.AddBinding(binding);
                }
                AddActionMap(map);
            }
            foreach (JObject schemeJson in Items(root["controlSchemes"]))
            {
                InputControlScheme.DeviceRequirement[] requirements = Items(schemeJson["devices"])
                    .Select(d => new InputControlScheme.DeviceRequirement
                    {
                        controlPath = (string)d["devicePath"],
                        isOptional = (bool?)d["isOptional"] ?? false,
                        isOR = (bool?)d["isOR"] ?? false
                    })
                    .ToArray();
                _controlSchemes.Add(new InputControlScheme((string)schemeJson["name"], requirements, (string)schemeJson["bindingGroup"]));
            }
        }

        public void AddActionMap(InputActionMap map)
        {
            if (FindActionMap(map.name) != null)
            {
                throw new InvalidOperationException($"Cannot add action map with duplicate name '{map.name}' to asset '{name}'");
            }
            map.m_Asset = this;
            _actionMaps.Add(map);
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            if (nameOrId == null)
            {
                throw new ArgumentNullException(nameof(nameOrId));
            }
            InputActionMap map = null;
            if (Guid.TryParse(nameOrId.Trim('{', '}'), out Guid guid))
            {
                map = FindActionMap(guid);
            }
            map = map ?? _actionMaps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
            {
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{this}'", nameof(nameOrId));
            }
            return map;
        }

        public InputActionMap FindActionMap(Guid id) => _actionMaps.FirstOrDefault(m => m.id == id);

        // "Map/Action", an action's name (first map that has it) or its id.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
            {
                throw new ArgumentNullException(nameof(actionNameOrId));
            }
            InputAction action = null;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                action = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            }
            else
            {
                foreach (InputActionMap map in _actionMaps)
                {
                    action = map.FindAction(actionNameOrId);
                    if (action != null)
                    {
                        break;
                    }
                }
            }
            if (action == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            }
            return action;
        }

        public InputAction FindAction(Guid guid) => _actionMaps.Select(m => m.FindAction(guid)).FirstOrDefault(a => a != null);

        public int FindControlSchemeIndex(string name) => _controlSchemes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));

        public InputControlScheme? FindControlScheme(string name)
        {
            int index = FindControlSchemeIndex(name);
            return index < 0 ? (InputControlScheme?)null : _controlSchemes[index];
        }

        public int FindBinding(InputBinding mask, out InputAction action)
        {
            int offset = 0;
            foreach (InputActionMap map in _actionMaps)
            {
                int index = map.FindBinding(mask, out action);
                if (index >= 0)
                {
                    return offset + index;
                }
                offset += map.bindings.Count();
            }
            action = null;
            return -1;
        }

        public bool Contains(InputAction action) => action?.actionMap != null && action.actionMap.asset == this;

        public void Enable()
        {
            foreach (InputActionMap map in _actionMaps)
            {
                map.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap map in _actionMaps)
            {
                map.Disable();
            }
        }

        internal void RaiseActionTriggered(InputAction.CallbackContext context) => actionTriggered?.Invoke(context);

        public IEnumerator<InputAction> GetEnumerator() => _actionMaps.SelectMany(m => m.m_Actions).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static IEnumerable<JObject> Items(JToken token) => token is JArray array ? array.OfType<JObject>() : Enumerable.Empty<JObject>();

        public override string ToString() => name;
    }
}
