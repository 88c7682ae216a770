// Stand-in for NaughtyAttributes.LabelAttribute (NaughtyAttributes): the inspector label of a field; changes nothing at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LabelAttribute : Attribute
    {
        public LabelAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }
}
