// Stand-in for UnityEngine.Canvas and RenderMode (Unity UI module): holds how the canvas is set up; nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        // There is no layout or batching to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
