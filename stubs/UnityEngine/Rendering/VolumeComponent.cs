// Stand-in for UnityEngine.Rendering.VolumeComponent (Unity SRP core): a post-process effect's settings; its parameters are its VolumeParameter fields.
using System.Reflection;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        // A copy with its own parameters, for a profile's own copy.
        internal VolumeComponent CopyComponent()
        {
            VolumeComponent copy = (VolumeComponent)CreateInstance(GetType());
            copy.name = name;
            copy.active = active;
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(VolumeParameter).IsAssignableFrom(field.FieldType))
                {
                    VolumeParameter parameter = (VolumeParameter)field.GetValue(this);
                    field.SetValue(copy, parameter?.Copy());
                }
            }
            return copy;
        }
    }
}
