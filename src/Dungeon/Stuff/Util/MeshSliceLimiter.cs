/*
 * Keeps at most _meshCountLimit registered split meshes, destroying the oldest one once a new
 * addition pushes the count over the limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshSliceLimiter : MonoBehaviour
{
    [SerializeField]
    private int _meshCountLimit = 10;

    private Queue<GameObject> _meshes = new Queue<GameObject>();

    public void AddSplittedMesh(GameObject splittedMeshGO)
    {
        _meshes.Enqueue(splittedMeshGO);
        // Example with a limit of 10: adding the 11th destroys the first. An entry already
        // destroyed elsewhere is just dropped.
        if (_meshes.Count > _meshCountLimit)
        {
            GameObject meshGO = _meshes.Dequeue();
            if (meshGO)
                GameObjectFactory.Destroy(meshGO);
        }
    }
}
