/// <summary>
/// Three renderer kinds: Mesh, the default zero value, SkinnedMesh and Trail.
/// </summary>
public enum RendererType
{
    Mesh,
    SkinnedMesh,
    Trail,
}
