// Stand-in for UnityEngine.Mesh (Unity engine): vertex data and triangles, with bounds and normals computed for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Color[] m_Colors = new Color[0];
        private readonly Vector2[][] m_UVs = new Vector2[8][];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
            name = "";
            for (int i = 0; i < m_UVs.Length; i++)
            {
                m_UVs[i] = new Vector2[0];
            }
        }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => GetUVChannel(0);
            set => m_UVs[0] = CheckChannel(value);
        }

        private Vector2[] GetUVChannel(int channel) => (Vector2[])m_UVs[channel].Clone();

        // A vertex channel must be empty or have one value a vertex, as Unity requires.
        private T[] CheckChannel<T>(T[] values)
        {
            if (values == null || values.Length == 0)
            {
                return new T[0];
            }
            if (values.Length != m_Vertices.Length)
            {
                throw new ArgumentException($"Mesh.{typeof(T).Name}: the supplied array needs to be the same size as the Mesh.vertices array ({values.Length} != {m_Vertices.Length}).");
            }
            return (T[])values.Clone();
        }

        // All submeshes' triangles; setting them makes a single submesh and recalculates the bounds, as Unity does.
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(s => s).ToArray();
            set
            {
                int[] indices = CheckIndices(value);
                m_SubMeshes = new List<int[]> { indices };
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get => m_Bounds;
            set => m_Bounds = value;
        }

        private int[] CheckIndices(int[] indices)
        {
            if (indices == null)
            {
                return new int[0];
            }
            if (indices.Length % 3 != 0)
            {
                throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
            }
            foreach (int index in indices)
            {
                if (index < 0 || index >= m_Vertices.Length)
                {
                    throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                }
            }
            return (int[])indices.Clone();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = default;
                return;
            }
            Bounds result = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 vertex in m_Vertices)
            {
                result.Encapsulate(vertex);
            }
            m_Bounds = result;
        }

        // Each vertex's normal is the normalized sum of the (area-weighted) normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[m_Vertices.Length];
            foreach (int[] indices in m_SubMeshes)
            {
                for (int i = 0; i + 2 < indices.Length; i += 3)
                {
                    int a = indices[i];
                    int b = indices[i + 1];
                    int c = indices[i + 2];
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    result[a] += face;
                    result[b] += face;
                    result[c] += face;
                }
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i].normalized;
            }
            m_Normals = result;
        }

        internal void CopyFrom(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            for (int i = 0; i < m_UVs.Length; i++)
            {
                m_UVs[i] = (Vector2[])source.m_UVs[i].Clone();
            }
            m_SubMeshes = source.m_SubMeshes.Select(s => (int[])s.Clone()).ToList();
            m_Bounds = source.m_Bounds;
        }
    }
}
