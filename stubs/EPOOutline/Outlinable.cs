// Stand-in for EPOOutline.Outlinable (EPO Outline): an outlined object, with its outline color and renderers; holds what is set.
using System.Collections.Generic;
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
        [System.Serializable]
        public class OutlineProperties
        {
            public Color Color = Color.yellow;
        }

        [SerializeField] private OutlineProperties outlineParameters = new OutlineProperties();
        [SerializeField] private List<OutlineTarget> outlineTargets = new List<OutlineTarget>();

        public OutlineProperties OutlineParameters => outlineParameters;

        public IReadOnlyList<OutlineTarget> OutlineTargets => outlineTargets;

        // Adds the target unless one of the same renderer and sub-mesh is already there.
        public bool TryAddTarget(OutlineTarget target)
        {
            foreach (OutlineTarget existing in outlineTargets)
            {
                if (existing.renderer == target.renderer && existing.SubmeshIndex == target.SubmeshIndex)
                {
                    return false;
                }
            }
            outlineTargets.Add(target);
            return true;
        }

        public void RemoveTarget(OutlineTarget target) => outlineTargets.Remove(target);

        // Adds every renderer of this object and its children (inactive ones too) that the mode takes.
        public void AddAllChildRenderersToRenderingList(RenderersAddingMode renderersAddingMode = RenderersAddingMode.All)
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
            {
                if (Matches(renderer, renderersAddingMode))
                {
                    TryAddTarget(new OutlineTarget(renderer));
                }
            }
        }

        private static bool Matches(Renderer renderer, RenderersAddingMode mode)
        {
            RenderersAddingMode kind;
            if (renderer is MeshRenderer)
            {
                kind = RenderersAddingMode.MeshRenderer;
            }
            else if (renderer is SkinnedMeshRenderer)
            {
                kind = RenderersAddingMode.SkinnedMeshRenderer;
            }
            else if (renderer.GetType().Name == "SpriteRenderer")
            {
                kind = RenderersAddingMode.SpriteRenderer;
            }
            else
            {
                kind = RenderersAddingMode.Others;
            }
            return (mode & kind) != 0;
        }
    }
}
