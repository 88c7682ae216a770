/*
 * Runs Split on the assigned MeshSplitter once, in Awake.
 */
using UnityEngine;

public class SplitMeshAtAwake : MonoBehaviour
{
    [SerializeField]
    private MeshSplitter _meshSplitter;

	private void Awake()
	{
        _meshSplitter.Split();
    }
}
