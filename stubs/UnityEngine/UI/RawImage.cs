// Stand-in for UnityEngine.UI.RawImage (Unity UI): holds the texture it shows and its UV rectangle.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        protected RawImage()
        {
        }
    }
}
