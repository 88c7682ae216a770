// Stand-in for UnityEngine.Rendering.Universal.UniversalAdditionalCameraData (Unity URP): a camera's URP settings component; the game only checks its type.
namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
    }
}
