// Stand-in for UnityEngine.UI.Outline (Unity UI): a Shadow drawn on all four sides; holds its colour and distance.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
        protected Outline()
        {
        }
    }
}
