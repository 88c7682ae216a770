// Stand-in for UnityEngine.FilterMode (Unity engine): how a texture is filtered when sampled.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }
}
