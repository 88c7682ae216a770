// Stand-in for UnityEngine.TextureWrapMode (Unity engine): how a texture is sampled outside 0..1.
namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's wrap modes are here; Unity also has Mirror and MirrorOnce.
    /// </summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
