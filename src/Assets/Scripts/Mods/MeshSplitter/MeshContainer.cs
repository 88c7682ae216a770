/*
 * Holds a mesh as plain arrays of triangle indices, UVs and vertex positions, plus bounds. It can
 * be filled from a Unity Mesh, built from a sequence of Triangle values, or turned back into a new
 * Mesh with recalculated bounds and normals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MeshSplitters
{
    public class MeshContainer
    {

        public int[] Triangles;
        public Vector2[] UVs;
        public Vector3[] Vertices;
        public Bounds Bounds;

        

        public MeshContainer()
        {
        }

        public MeshContainer(Mesh mesh)
        {
            Triangles = mesh.triangles;
            Vertices = mesh.vertices;
            UVs = mesh.uv;
            Bounds = mesh.bounds;
        }

        /// <summary>
        /// Gives each triangle corner its own vertex, so corners shared between triangles are
        /// duplicated and the index array is simply 0, 1, 2, 3 and so on. An empty sequence makes
        /// First throw before anything is built.
        /// </summary>
        internal MeshContainer(IEnumerable<Triangle> triangles)
        {
            var vertices = new List<Vector3>();
            var ids = new List<int>();
            var uvs = new List<Vector2>();
            // Starting the box as a zero-size box at a real vertex keeps the world origin out of
            // the bounds unless the triangles reach it.
            Bounds = new Bounds(triangles.First().v1.Position, Vector3.zero);
            int i = 0;
            foreach (var triangle in triangles)
            {
                vertices.Add(triangle.v1.Position);
                vertices.Add(triangle.v2.Position);
                vertices.Add(triangle.v3.Position);

                ids.Add(i++);
                ids.Add(i++);
                ids.Add(i++);

                uvs.Add(triangle.v1.UV);
                uvs.Add(triangle.v2.UV);
                uvs.Add(triangle.v3.UV);

                Bounds.Encapsulate(triangle.v1.Position);
                Bounds.Encapsulate(triangle.v2.Position);
                Bounds.Encapsulate(triangle.v3.Position);
            }

            Vertices = vertices.ToArray();
            Triangles = ids.ToArray();
            UVs = uvs.ToArray();
        }


        public Mesh ToMesh()
        {
            var mesh = new Mesh()
            {
                vertices = Vertices,
                triangles = Triangles,
                uv = UVs,
                
            };

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            return mesh;
        }


    }
}
