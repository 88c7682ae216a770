// Stand-in for UnityEngine.Localization.LocalizedString (Unity Localization): no string tables ship, so a string answers its entry's key,
// with its {placeholders} filled from the arguments and local variables; StringChanged is raised like the real one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString : LocalizedReference, IVariableGroup, IDictionary<string, IVariable>, IVariableValueChanged
    {
        public delegate void ChangeHandler(string value);

        private readonly Dictionary<string, IVariable> _variables = new Dictionary<string, IVariable>();
        [NonSerialized] private readonly List<ChangeHandler> _changeHandlers = new List<ChangeHandler>();

        public LocalizedString()
        {
        }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            SetReference(tableReference, entryReference);
        }

        public IList<object> Arguments { get; set; }

        public bool HasChangeHandler => _changeHandlers.Count > 0;

        // Raised with the string when a handler subscribes, and again whenever the string is refreshed.
        public event ChangeHandler StringChanged
        {
            // The new handler is called at once here. In Unity it may be called later, once the
            // string table has loaded.
            add
            {
                if (value == null)
                {
                    return;
                }
                _changeHandlers.Add(value);
                value(GetLocalizedString());
            }
            remove
            {
                _changeHandlers.Remove(value);
            }
        }

        [field: NonSerialized]
        public event Action<IVariable> ValueChanged;

        public string GetLocalizedString() => GetLocalizedString((IList<object>)Arguments);

        public string GetLocalizedString(params object[] arguments) => GetLocalizedString((IList<object>)arguments);

        public string GetLocalizedString(IList<object> arguments)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference, arguments, this);
        }

        public bool RefreshString()
        {
            if (!HasChangeHandler)
            {
                return false;
            }
            string value = GetLocalizedString();
            foreach (ChangeHandler handler in _changeHandlers.ToArray())
            {
                handler(value);
            }
            return true;
        }

        protected internal override void ForceUpdate()
        {
            RefreshString();
            ValueChanged?.Invoke(this);
        }

        private void OnVariableChanged(IVariable variable)
        {
            ForceUpdate();
        }

        object IVariable.GetSourceValue(ISelectorInfo selector) => GetLocalizedString();

        // Local variables
        public IVariable this[string name]
        {
            get => _variables[name];
            set
            {
                Remove(name);
                Add(name, value);
            }
        }

        public ICollection<string> Keys => _variables.Keys;

        public ICollection<IVariable> Values => _variables.Values;

        public int Count => _variables.Count;

        public bool IsReadOnly => false;

        public void Add(string name, IVariable variable)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name must not be null or empty.", nameof(name));
            }
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }
            _variables.Add(name, variable);
            if (variable is IVariableValueChanged changing)
            {
                changing.ValueChanged += OnVariableChanged;
            }
        }

        public void Add(KeyValuePair<string, IVariable> item) => Add(item.Key, item.Value);

        public bool Remove(string name)
        {
            if (!_variables.TryGetValue(name, out IVariable variable))
            {
                return false;
            }
            if (variable is IVariableValueChanged changing)
            {
                changing.ValueChanged -= OnVariableChanged;
            }
            return _variables.Remove(name);
        }

        public bool Remove(KeyValuePair<string, IVariable> item) => Contains(item) && Remove(item.Key);

        public void Clear()
        {
            foreach (string name in _variables.Keys.ToArray())
            {
                Remove(name);
            }
        }

        public bool ContainsKey(string name) => _variables.ContainsKey(name);

        public bool Contains(KeyValuePair<string, IVariable> item) => _variables.TryGetValue(item.Key, out IVariable v) && v == item.Value;

        public bool TryGetValue(string name, out IVariable value) => _variables.TryGetValue(name, out value);

        public void CopyTo(KeyValuePair<string, IVariable>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, IVariable>>)_variables).CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<string, IVariable>> GetEnumerator() => _variables.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
