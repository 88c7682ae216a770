// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables (Unity Localization): local variables of a LocalizedString.
using System;
using UnityEngine.Localization.SmartFormat.Core.Extensions;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    public interface IVariable
    {
        object GetSourceValue(ISelectorInfo selector);
    }

    public interface IVariableValueChanged : IVariable
    {
        event Action<IVariable> ValueChanged;
    }

    public interface IVariableGroup
    {
        bool TryGetValue(string key, out IVariable value);
    }

    [Serializable]
    public class Variable<T> : IVariableValueChanged
    {
        [SerializeField] private T m_Value;

        [field: NonSerialized]
        public event Action<IVariable> ValueChanged;

        public T Value
        {
            get => m_Value;
            set
            {
                if (Equals(m_Value, value))
                {
                    return;
                }
                m_Value = value;
                ValueChanged?.Invoke(this);
            }
        }

        public object GetSourceValue(ISelectorInfo selector) => Value;

        public override string ToString() => Value?.ToString() ?? "";
    }

    [Serializable]
    public class StringVariable : Variable<string>
    {
    }

    [Serializable]
    public class IntVariable : Variable<int>
    {
    }

    [Serializable]
    public class FloatVariable : Variable<float>
    {
    }

    [Serializable]
    public class ObjectVariable : Variable<Object>
    {
    }
}
