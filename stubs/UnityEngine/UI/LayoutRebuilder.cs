// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity UI): layouts are not computed here, so a rebuild has nothing to do.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
