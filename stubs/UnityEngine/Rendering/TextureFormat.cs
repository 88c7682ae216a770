// Stand-in for UnityEngine.TextureFormat (Unity engine): how a texture's pixels are laid out in memory.
namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's texture formats are here, each with Unity's own number.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14,
        RFloat = 18,
        RGBAFloat = 20,
        R8 = 63
    }
}
