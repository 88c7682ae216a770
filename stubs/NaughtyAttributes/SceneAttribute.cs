// Stand-in for NaughtyAttributes.SceneAttribute (NaughtyAttributes): a scene picker for a field in the inspector; changes nothing at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SceneAttribute : Attribute
    {
    }
}
