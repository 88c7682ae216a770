/*
 * Builds one piece of a split mesh. Source vertices and UVs are copied on first use, and a
 * source-to-local index map keeps shared corners shared. Vertices created outside the source mesh
 * are appended without sharing. Triangles are stored as local index triples, and
 * GetSubMeshContainer packs them with the vertices and UVs into a new MeshContainer whose bounds
 * fit the vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MeshSplitters
{
	internal struct Vertice
    {
		public Vector3 Position;
		public Vector2 UV;
		/// <summary>
		/// A negative value marks a vertex that is not in the source mesh, so GetVerticeIndexOrAdd
		/// always appends it as new.
		/// </summary>
		public int IndexInTriangles;

		public Vertice(Vector3 position, Vector2 uv, int index)
        {
            Position = position;
			UV = uv;
			IndexInTriangles = index;
        }
	}

	internal struct Triangle
    {
		public Vertice v1, v2, v3;

		public Vector3 getNormal()
        {
			// The winding order v1, v2, v3 decides which side this normal points to.
			return Vector3.Cross(v1.Position - v2.Position, v1.Position - v3.Position).normalized;
        }

		/// <summary>
		/// When the normal does not point along dir (dot product zero or less), swapping v1 and v3
		/// reverses the winding. The method changes this struct value in place.
		/// </summary>
		public void matchDirection(Vector3 dir)
        {
			if (Vector3.Dot(getNormal(), dir) > 0)
				return;
			Vertice tmp = v1;
			v1 = v3;
			v3 = tmp;
        }
	}

	internal class SubMesh
	{
		private MeshContainer _initialMesh;

		private Dictionary<int, int> _indexMapping;
		private List<int> _triangles;
		private List<Vector3> _vertices;
		private List<Vector2> _uvs;

		public SubMesh(MeshContainer initialMesh)
		{
			_initialMesh = initialMesh;
			_indexMapping = new Dictionary<int, int>();
			_triangles = new List<int>();
			_vertices = new List<Vector3>();
			_uvs = new List<Vector2>();
		}

		/// <summary>
		/// The first call for a source index appends its vertex and UV and records the local index;
		/// later calls return that same index. For example, if 7 is first seen when 4 vertices
		/// exist, 7 maps to 4.
		/// </summary>
		public int AddInitialMeshIndex(int indexInInitialMesh)
        {
            if (!_indexMapping.ContainsKey(indexInInitialMesh))
            {
				_vertices.Add(_initialMesh.Vertices[indexInInitialMesh]);
				_uvs.Add(_initialMesh.UVs[indexInInitialMesh]);
				_indexMapping[indexInInitialMesh] = _vertices.Count - 1;
			}

			return _indexMapping[indexInInitialMesh];
		}

		/// <summary>
		/// Adds the source vertex when it is not yet mapped, so it never returns a missing index.
		/// </summary>
		public int GetCorrespondingIndex(int indexInInitialMesh)
		{
			return AddInitialMeshIndex(indexInInitialMesh);
		}


		/// <summary>
		/// Never deduplicates, and leaves _indexMapping untouched.
		/// </summary>
		public int AddVertex(Vector3 vertex, Vector2 uv)
        {
			_vertices.Add(vertex);
			_uvs.Add(uv);
			return _vertices.Count - 1;
		}

		public void AddTriangleWithSubMeshIndexes(int index0, int index1, int index2)
        {
			_triangles.Add(index0);
			_triangles.Add(index1);
			_triangles.Add(index2);
		}

		public int AddVertice(Vertice vertice)
        {
			return AddVertex(vertice.Position, vertice.UV);
		}

		public int GetVerticeIndexOrAdd(Vertice vertice)
        {
            if (vertice.IndexInTriangles < 0)
            {
				return AddVertex(vertice.Position, vertice.UV);
			}
            return GetCorrespondingIndex(vertice.IndexInTriangles);
        }

		public void AddTriangleWithInitialIndexes(int initialIndex0, int initialIndex1, int initialIndex2)
        {
			int index0 = GetCorrespondingIndex(initialIndex0);
			int index1 = GetCorrespondingIndex(initialIndex1);
			int index2 = GetCorrespondingIndex(initialIndex2);
			AddTriangleWithSubMeshIndexes(index0, index1, index2);
		}

		public void AddTriangleWithInitialIndexes(Triangle triangle)
        {
			int index0 = GetVerticeIndexOrAdd(triangle.v1);
			int index1 = GetVerticeIndexOrAdd(triangle.v2);
			int index2 = GetVerticeIndexOrAdd(triangle.v3);
			AddTriangleWithSubMeshIndexes(index0, index1, index2);
		}

		public void AddTrianglesWithInitialIndexes(IEnumerable<Triangle> triangles)
		{
			foreach(var t in triangles)
            {
				AddTriangleWithInitialIndexes(t);
            }
		}

		public MeshContainer GetSubMeshContainer()
        {		
			return new MeshContainer
			{
				Triangles = _triangles.ToArray(),
				Vertices = _vertices.ToArray(),
				UVs = _uvs.ToArray(),
				Bounds = _vertices.Skip(1).Aggregate(new Bounds(_vertices.Any() ? _vertices[0] : Vector3.zero, Vector3.zero), (b, v) => { b.Encapsulate(v); return b; })
			};
		}

		public int GetExistingIndexOfVertice(Vertice vertice)
        {
			// Searches all local vertices linearly for one within 0.00001 units of the position.
			// Only when none matches does it fall back to the mapping or to appending.
			int res = _vertices.IndexOf(v => (v - vertice.Position).magnitude <= 0.00001f);
			if (res < 0)
			{
				return GetVerticeIndexOrAdd(vertice);
			}
			return res;
		}
	}
}
