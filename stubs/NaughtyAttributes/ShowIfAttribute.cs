// Stand-in for NaughtyAttributes.ShowIfAttribute (NaughtyAttributes): shows a field in the inspector on a condition; changes nothing at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }

        public ShowIfAttribute(string enumName, object enumValue)
        {
            Condition = enumName;
            EnumValue = enumValue;
        }

        public string Condition { get; }

        public object EnumValue { get; }
    }
}
