/*
 * Breaks the meshes under a parent transform into loose, physical fragments. Split either
 * activates a ready-made presliced object, or gathers qualifying meshes on the main thread, wraps
 * them in MeshContainer objects and slices them on a thread-pool task. That task cuts each mesh
 * with several planes through each piece's bounds centre. Update polls the task; when it is done,
 * the pieces become children of a new parent, are pushed from an explosion point and are
 * reparented into a room or a given transform, and then the source objects and this component are
 * destroyed. Entry i of _meshesToSlice must match result list i of the task.
 */
using DG.Tweening;
using MeshSplitters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

[DisallowMultipleComponent]
public class MeshSplitter : MonoBehaviour
{
    /// <summary>
    /// Filled by ComputeMeshToSlice and read again by GenerateSlicedGameObjects, which pairs its
    /// entries with the task's result lists by index.
    /// </summary>
    [NonSerialized] private List<MeshWithMaterial> _meshesToSlice;

    [SerializeField] private bool _fillIntersection = true;
    [SerializeField] private int _cutCount = 3;
    [SerializeField] private bool _putSliceInParentLimiterIfExists;
    /// <summary>
    /// A negative value turns the size filter off, so every found mesh is sliced.
    /// </summary>
    [SerializeField] private float _sliceMeshSizeLimit = -1;

    [SerializeField] [Tooltip("Optional, this by default.")]
    private Transform _meshParent;

    [SerializeField] private float _explosionForce = 4f;
    [SerializeField] private Vector3 _explosionForceOffset = Vector3.zero;
    [SerializeField] private SN<float> _automaticDestroyIfUnderY = -0.5f;
    [SerializeField] private SN<float> _destroySlicedMeshAfterXSeconds = (float?)null;
    [SerializeField] private bool _destroyMeshParentOnceFinish = true;

    [SerializeField] [Tooltip("in case it is not the same as the mesh parent")]
    private bool _destroyGameObjectOnceFinish = true;

    [SerializeField] [Tooltip("If null will find the room were they should be put on")]
    private Transform _sliceParentTransform;

    [SerializeField] private GameObject _preslicedGameObject;

    [SerializeField] [Tooltip("Mostly in case it is not the same material as the one we precompute.")]
    private Material _materialToApplyOnSlicedObject;

    public Action<Transform> OnMeshSplitted;

    private Transform MeshParent
    {
        get
        {
            if (_meshParent)
                return _meshParent;
            return transform;
        }
    }

    public GameObject PreslicedGameObject => _preslicedGameObject;
    public bool IsPresliced => _preslicedGameObject;

    private Task<List<List<MeshContainer>>>
        _meshesComputationTask =
            null; // stuff required for running the async process. Should not be stopped as new mesh sliced would be generated along the way

    /// <summary>
    /// Diagonal of the mesh bounds after per-axis world scaling. For example, bounds 1x2x2 with
    /// scale 2 become (2,4,4), which has a magnitude of 6.
    /// </summary>
    private float GetMeshSize(Transform meshTransform, Mesh mesh) =>
        Vector3Utils.MultiplyVectors(mesh.bounds.size, meshTransform.lossyScale).magnitude;

    private bool MeshIsOverSizeLimit(Transform meshTransform, Mesh mesh)
    {
        if (_sliceMeshSizeLimit < 0) return true;
        return GetMeshSize(meshTransform, mesh) >= _sliceMeshSizeLimit;
    }


    private GameObject GenerateSliceObjectAtTheEndOfTask()
    {
        // On failure this returns null, and the caller then skips the slice setup but still runs
        // the destroy steps.
        if (_meshesComputationTask.IsFaulted || _meshesComputationTask.IsCanceled)
        {
            Debug.LogWarning($"Error while computing meshes");
            Debug.LogException(_meshesComputationTask.Exception);
            return null;
        }

        List<List<MeshContainer>> result = _meshesComputationTask.Result;
        // An empty result is only logged, and generation still goes ahead.
        if (result == null || result.Count() == 0)
        {
            Debug.LogWarning("No sliced mesh generated for " + gameObject.name);
        }

        return GenerateSlicedGameObjects(result);
    }

    private Vector3 GetExplosionForcePosition()
    {
        // The offset follows the parent's rotation, but TransformDirection does not apply its
        // scale.
        return MeshParent.position + MeshParent.TransformDirection(_explosionForceOffset);
    }

    public void OnDrawGizmosSelected()
    {
        // Draws two translucent spheres at the explosion point in the editor.
        Gizmos.color = Color.green.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(GetExplosionForcePosition(), 0.1f);
        Gizmos.DrawSphere(GetExplosionForcePosition(), 0.2f);
    }

    private void EndInitializeSlicedObjectAndDestroyIfWanted(GameObject slicedParentGO)
    {
        if (slicedParentGO)
        {
            if (_materialToApplyOnSlicedObject)
            {
                // This optional override replaces, on every generated piece, the material taken
                // from the source renderer.
                foreach (Transform slicedChildObject in slicedParentGO.transform.GetChildren())
                {
                    slicedChildObject.GetComponent<MeshRenderer>().sharedMaterial = _materialToApplyOnSlicedObject;
                }
            }

            foreach (Transform slicedChildObject in slicedParentGO.transform.GetChildren())
            {
                // Every direct child gets a push away from the same explosion point.
                MeshSplitterHelper.ApplyDispatchForce(slicedChildObject.gameObject, GetExplosionForcePosition(),
                    _explosionForce);
            }

            if (_sliceParentTransform)
            {
                slicedParentGO.transform.SetParent(_sliceParentTransform);
            }
            else
            {
                // With no explicit parent, a global helper picks the room parent from the object's
                // position.
                Globals.Instance.ChangeParentForRoomAtPosition(slicedParentGO.transform);
            }

            if (slicedParentGO.transform.parent)
            {
                if (_putSliceInParentLimiterIfExists)
                {
                    // The limiter is used only when the option is set and the new parent carries
                    // one.
                    if (slicedParentGO.transform.parent.TryGetComponent(out MeshSliceLimiter limiter))
                    {
                        limiter.AddSplittedMesh(slicedParentGO);
                    }
                }
            }


            if (_destroySlicedMeshAfterXSeconds.HasValue)
            {
                GameObjectFactory.Destroy(slicedParentGO, _destroySlicedMeshAfterXSeconds.Value);
            }
        }

        // The destroy requests come before the callback, and the callback receives the slice
        // parent's transform.
        if (_destroyMeshParentOnceFinish)
        {
            GameObjectFactory.Destroy(MeshParent.gameObject);
        }

        if (_destroyGameObjectOnceFinish)
        {
            GameObjectFactory.Destroy(gameObject);
        }

        GameObjectFactory.Destroy(this);

        OnMeshSplitted?.Invoke(slicedParentGO.transform);
    }

    private void Update()
    {
        // The task result is turned into GameObjects here on the main thread. Clearing the task
        // afterwards stops this block from running again.
        if (_meshesComputationTask != null && _meshesComputationTask.IsCompleted)
        {
            GameObject slicedParentGO = GenerateSliceObjectAtTheEndOfTask();
            EndInitializeSlicedObjectAndDestroyIfWanted(slicedParentGO);
            _meshesComputationTask = null;
        }
    }


    private void ComputeMeshToSlice()
    {
        // Rebuilt on each call. Objects that carry DontMeshSplitMe are skipped, and so are meshes
        // under the size limit.
        _meshesToSlice = new List<MeshWithMaterial>();
        foreach (MeshFilter meshFilter in MeshParent.GetComponentsInChildren<MeshFilter>())
        {
            if (meshFilter.gameObject.GetComponent<DontMeshSplitMe>()) continue;
            Mesh mesh = meshFilter.sharedMesh;
            Transform meshTransform = meshFilter.transform;
            if (MeshIsOverSizeLimit(meshTransform, mesh))
            {
                _meshesToSlice.Add(new MeshWithMaterial()
                {
                    Mesh = mesh,
                    Material = meshFilter.GetComponent<MeshRenderer>().sharedMaterial,
                    Name = meshFilter.gameObject.name,
                    Transform = meshTransform,
                    Size = GetMeshSize(meshTransform, mesh),
                });
            }
        }


        // Skinned meshes are added after the MeshFilter ones, and they use the shared source mesh
        // rather than the current skinned pose.
        foreach (SkinnedMeshRenderer skinnedMeshRenderer in MeshParent.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (skinnedMeshRenderer.gameObject.GetComponent<DontMeshSplitMe>()) continue;
            Mesh mesh = skinnedMeshRenderer.sharedMesh;
            Transform meshTransform = skinnedMeshRenderer.transform;
            if (MeshIsOverSizeLimit(meshTransform, mesh))
            {
                _meshesToSlice.Add(new MeshWithMaterial()
                {
                    Mesh = mesh,
                    Material = skinnedMeshRenderer.sharedMaterial,
                    Name = skinnedMeshRenderer.gameObject.name,
                    Transform = meshTransform,
                    Size = GetMeshSize(meshTransform, mesh)
                });
            }
        }

        if (_meshesToSlice.Any() is false)
        {
            Debug.LogWarning($"({gameObject.name}]) No mesh to slice.");
        }
    }

    public void Split()
    {
        if (_meshesComputationTask != null) return; // Stop retrigger during mesh computation
        // The presliced path skips all computation and runs the same finishing steps at once.
        if (_preslicedGameObject != null)
        {
            _preslicedGameObject.SetActive(true);
            EndInitializeSlicedObjectAndDestroyIfWanted(_preslicedGameObject);
            return;
        }

        ComputeMeshToSlice();
        // The containers are built before Task.Run, so the task receives containers rather than
        // Mesh objects.
        var meshesToSlice = _meshesToSlice.Select(m => new MeshContainer(m.Mesh)).ToArray();
        _meshesComputationTask = Task.Run(() => SplitMeshes(meshesToSlice));
    }

    private List<List<MeshContainer>> SplitMeshes(MeshContainer[] meshes)
    {
        // Cut normals are drawn from these seven directions. With a _cutCount of 3, one shuffle
        // supplies 3 distinct normals. With 10, a first pass takes 7 and a second shuffle adds 3,
        // so some normals repeat. A count of 0 or less leaves every mesh uncut.
        var baseNormals = new[]
        {
            Vector3.up, Vector3.left, Vector3.forward, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 0f),
            new Vector3(0f, 1f, 1f), new Vector3(1f, 0f, 1f)
        };
        var normals = new List<Vector3>();
        var random = new System.Random();
        while (normals.Count() < _cutCount)
        {
            int countBefore = normals.Count();
            normals.AddRange(baseNormals.Shuffle(random).Take(_cutCount - countBefore));
        }

        var result = new List<List<MeshContainer>>();

        foreach (MeshContainer mesh in meshes)
        {
            // Each source mesh is cut by every normal in turn, and each cut passes through the
            // current piece's bounds centre.
            var meshesToCut = mesh.Yield();
            foreach (var n in normals)
            {
                var newMeshesToCut = new List<MeshContainer>();

                foreach (var m in meshesToCut)
                {
                    Vector3 center = m.Bounds.center;
                    var newSlicedsMesh = m.Slice(new Plane(n, center), _fillIntersection);

                    // A piece the plane does not split is kept whole for the next cut. If every
                    // slice yields two pieces, 3 cuts give 8.
                    if (newSlicedsMesh.Any() is false)
                    {
                        newMeshesToCut.Add(m);
                    }
                    else
                    {
                        newMeshesToCut.AddRange(newSlicedsMesh);
                    }
                }

                meshesToCut = newMeshesToCut;
            }

            // There is one list per source mesh, in the same order as the input array.
            result.Add(meshesToCut.ToList());
        }

        return result;
    }

    private GameObject GenerateSlicedGameObjects(List<List<MeshContainer>> toGenerate)
    {
        int i = 0;
        // The new parent copies this object's pose, not MeshParent's.
        var newParentSliced = GameObjectFactory.Instantiate(name + " sliceds parent");
        newParentSliced.transform.position = transform.position;
        newParentSliced.transform.localScale = transform.localScale;
        newParentSliced.transform.rotation = transform.rotation;
        // Assumes toGenerate has one list per entry of _meshesToSlice, in the same order.
        for (int meshIndex = 0; meshIndex < _meshesToSlice.Count(); meshIndex++)
        {
            var toSlice = _meshesToSlice[meshIndex];
            var material = toSlice.Material;
            var name = toSlice.Name;
            foreach (MeshContainer mesh in toGenerate[meshIndex])
            {
                var generatedObject =
                    (mesh.ToMesh())
                    .CreateSlicedObject(material, _automaticDestroyIfUnderY);
                generatedObject.name = $"Sliced {name} (#{i})";
                // Parenting under the source transform with an untouched local pose places the
                // piece where the source mesh sits. The second SetParent keeps that world
                // placement under the new parent.
                generatedObject.transform.SetParent(toSlice.Transform, false);
                generatedObject.transform.SetParent(newParentSliced.transform, true);
                i++;
            }
        }

        // Shrinks every piece by 15% around the parent's origin after placement, which also pulls
        // the pieces toward that origin.
        newParentSliced.transform.localScale *= 0.85f;
        return newParentSliced;
    }

    /// <summary>
    /// This only affects slices that are finished after the call.
    /// </summary>
    public void SetMaterialToApplyOnSlicedObject(Material material)
    {
        _materialToApplyOnSlicedObject = material;
    }

    /// <summary>
    /// Main-thread data for each source mesh, used to name, texture and place the pieces generated
    /// from it.
    /// </summary>
    [Serializable]
    private struct MeshWithMaterial
    {
        public string Name;
        public Mesh Mesh;
        public Material Material;
        public Transform Transform;
        public float Size;
    }
}
