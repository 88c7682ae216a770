/*
 * Helpers for reading a GameObject's shared mesh and for sampling a random point on a mesh
 * surface. TryGetMesh prefers a MeshFilter over a SkinnedMeshRenderer and returns false when
 * neither provides a mesh.
 */
using System;
using UnityEngine;

public static class MeshUtils
{
    public static bool TryGetMesh(this GameObject gameObject, out Mesh mesh)
    {
        mesh = null;
        if (gameObject.TryGetComponent(out MeshFilter meshFilter))
        {
            mesh = meshFilter.sharedMesh;
        }
        else if (gameObject.TryGetComponent(out SkinnedMeshRenderer skinnedMeshRenderer))
        {
            mesh = skinnedMeshRenderer.sharedMesh;
        }

        return mesh != null;
    }

    public static Vector3 GetRandomPointOnMesh(this Mesh mesh)
    {
        if (mesh == null) throw new NullReferenceException("mesh is null");
        // Picks a triangle index uniformly, not by area, and multiplies it by 3 to get that
        // triangle's first index.
        int vertexIndex = UnityEngine.Random.Range(0, mesh.triangles.Length / 3) * 3;

        //Vertex positions in object space    
        Vector3 p0 = mesh.vertices[mesh.triangles[vertexIndex]];
        Vector3 p1 = mesh.vertices[mesh.triangles[vertexIndex + 1]];
        Vector3 p2 = mesh.vertices[mesh.triangles[vertexIndex + 2]];

        //calculate random weights for each vector 
        var weight = Vector3.zero;
        // The weights sum to 1, so the point lies inside the triangle. Example: 0.5, 0.3 and 0.2.
        weight[0] = UnityEngine.Random.Range(0f, 1f);
        weight[1] = UnityEngine.Random.Range(0f, 1f - weight[0]);
        weight[2] = 1f - weight[0] - weight[1];
        return p0 * weight[0] + p1 * weight[1] + p2 * weight[2];
    }

    public static Vector3 GetRandomPointOnMesh(this Mesh mesh, Transform transform)
    {
        // Converts the object-space point to world space.
        return transform.TransformPoint(mesh.GetRandomPointOnMesh());
    }
}
