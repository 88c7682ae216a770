// Stand-in for UnityEngine.Renderer (Unity engine): materials (with Unity's per-renderer copy on `material`), enabled state, bounds.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // The renderer's own copy of its first material, made on first access as Unity does; setting it assigns the material.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    m_Materials[i] = OwnCopy(m_Materials[i]);
                }
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        private Material OwnCopy(Material source)
        {
            if (!IsAlive(source) || ReferenceEquals(source.m_Owner, this))
            {
                return source;
            }
            return source.CreateInstanceFor(this);
        }

        // World-space bounds of what the renderer draws.
        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalBounds();
                if (!local.HasValue)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return TransformBounds(transform, local.Value);
            }
        }

        // The drawn geometry's bounds in local space, or null when the renderer has none.
        internal virtual Bounds? LocalBounds() => null;

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }
    }
}
