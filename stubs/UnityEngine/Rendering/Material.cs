// Stand-in for UnityEngine.Material (Unity engine): a shader with its property values, kept by name, and its keywords.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private int m_RenderQueue = -1;

        // The renderer that made this material as its own copy (Renderer.material), if any.
        internal Renderer m_Owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
            m_RenderQueue = source.m_RenderQueue;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        // Colours
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => m_Colors[nameID] = value;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        /// <summary>
        /// A property never set reads as the all-zero default here (and GetFloat gives 0), while
        /// Unity returns the default value declared by the material's shader.
        /// </summary>
        public Color GetColor(int nameID) => m_Colors.TryGetValue(nameID, out Color value) ? value : (m_Vectors.TryGetValue(nameID, out Vector4 v) ? (Color)v : default);

        // Floats (Unity keeps SetInt values as floats)
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => m_Floats.TryGetValue(nameID, out float value) ? value : 0f;

        public void SetInt(string name, int value) => SetFloat(name, value);

        public int GetInt(string name) => (int)GetFloat(name);

        // Vectors
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public void SetVector(int nameID, Vector4 value) => m_Vectors[nameID] = value;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public Vector4 GetVector(int nameID) => m_Vectors.TryGetValue(nameID, out Vector4 value) ? value : (m_Colors.TryGetValue(nameID, out Color c) ? (Vector4)c : default);

        // Textures
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => m_Textures[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => m_Textures.TryGetValue(nameID, out Texture value) ? value : null;

        // Any property of that name that the material holds.
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        /// <summary>
        /// True only once a value of that name has been set on this material in this stub, whereas
        /// Unity's HasProperty asks whether the material's shader declares the property, whether or
        /// not a value has been set.
        /// </summary>
        public bool HasProperty(int nameID) => m_Colors.ContainsKey(nameID) || m_Floats.ContainsKey(nameID)
            || m_Vectors.ContainsKey(nameID) || m_Textures.ContainsKey(nameID);

        // Keywords
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);

        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Colors = new Dictionary<int, Color>(mat.m_Colors);
            m_Floats = new Dictionary<int, float>(mat.m_Floats);
            m_Vectors = new Dictionary<int, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<int, Texture>(mat.m_Textures);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
        }

        // Makes the copy that Renderer.material hands out, as Unity does: same shader and values, "(Instance)" added to the name.
        internal Material CreateInstanceFor(Renderer owner)
        {
            Material instance = new Material(this);
            instance.name = name + " (Instance)";
            instance.m_Owner = owner;
            return instance;
        }
    }
}
