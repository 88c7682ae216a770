/*
 * Builds the NavMesh for this object's NavMeshSurface once, in Awake.
 */
using Unity.AI.Navigation;
using UnityEngine;

public class BakeNavMeshSurfaceAtAwake : MonoBehaviour
{
    private void Awake()
    {
        this.GetComponent<NavMeshSurface>().BuildNavMesh();
    }
}
