// Stand-in for UnityEngine.Localization.DisplayNameAttribute (Unity Localization): the name a type shows in the editor.
using System;

namespace UnityEngine.Localization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field)]
    public class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
