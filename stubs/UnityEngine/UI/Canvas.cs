// Stand-in for UnityEngine.Canvas and RenderMode (Unity UI module): holds how the canvas is set up; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public bool overrideSorting { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        // There is no layout or batching to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
