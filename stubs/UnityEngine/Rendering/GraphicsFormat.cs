// Stand-in for UnityEngine.Experimental.Rendering.GraphicsFormat (Unity engine): the GPU pixel formats the game names.
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        None = 0,
        R8_SRGB = 1,
        R8G8B8_SRGB = 3,
        R8G8B8A8_SRGB = 4,
        R8_UNorm = 5,
        R8G8B8_UNorm = 7,
        R8G8B8A8_UNorm = 8,
        R32_SFloat = 49,
        R32G32B32A32_SFloat = 52,
        B8G8R8A8_SRGB = 59,
        B8G8R8A8_UNorm = 60
    }
}
