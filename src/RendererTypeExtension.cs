/*
 * Gets the renderer component matching a RendererType from a GameObject; an absent component gives
 * null, and an unhandled value throws NotImplementedEnumException.
 */
using UnityEngine;

public static class RendererTypeExtension
{
    public static Renderer GetRenderer(this RendererType rendererType, GameObject gameObject)
    {
        return rendererType switch
        {
            RendererType.Trail => gameObject.GetComponent<TrailRenderer>(),
            RendererType.Mesh => gameObject.GetComponent<MeshRenderer>(),
            RendererType.SkinnedMesh => gameObject.GetComponent<SkinnedMeshRenderer>(),
            _ => throw new NotImplementedEnumException(rendererType),
        };
    }
}
