// Stand-in for NaughtyAttributes.HideIfAttribute (NaughtyAttributes): hides a field in the inspector on a condition; changes nothing at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }
}
