// Stand-in for UnityEngine.Rendering.VolumeProfile (Unity SRP core): the post-process components of a volume.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        // The component of exactly that type, as Unity matches it.
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        internal VolumeProfile CopyProfile()
        {
            VolumeProfile copy = CreateInstance<VolumeProfile>();
            copy.name = name + " (Instance)";
            foreach (VolumeComponent component in components)
            {
                copy.components.Add(component != null ? component.CopyComponent() : null);
            }
            return copy;
        }
    }
}
