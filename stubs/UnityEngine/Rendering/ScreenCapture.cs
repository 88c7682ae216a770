// Stand-in for UnityEngine.ScreenCapture (Unity engine): copies what the screen shows into a render texture.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        // The screen holds what the cameras drawing to it cleared it to (no geometry is rasterized here).
        public static void CaptureScreenshotIntoRenderTexture(RenderTexture renderTexture)
        {
            renderTexture.Fill(Camera.ScreenColor());
        }
    }
}
