// Stand-in for UnityEngine.Shader (Unity engine): a named shader and the ids of property names.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly List<string> s_PropertyNames = new List<string>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        // No shader sources ship here: every shader name that is asked for stands for a shader of that name.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!s_Shaders.TryGetValue(name, out Shader shader) || !IsAlive(shader))
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                if (!s_PropertyIds.TryGetValue(name, out int id))
                {
                    id = s_PropertyNames.Count;
                    s_PropertyNames.Add(name);
                    s_PropertyIds[name] = id;
                }
                return id;
            }
        }
    }
}
