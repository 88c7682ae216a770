// Stand-in for UnityEngine.RenderTextureFormat (Unity engine): the pixel formats of a render texture.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7,
        ARGBFloat = 11,
        R8 = 16,
        BGRA32 = 20
    }
}
