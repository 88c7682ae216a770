// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): the renderer of a particle system; its materials are the Renderer's.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
