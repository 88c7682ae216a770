using UnityEngine;

namespace CameraWallHiders
{
    /// <summary>
    /// Hides the walls between the camera and the heroes by swapping their materials for transparent ones
    /// </summary>
    public class CameraWallHider : MonoBehaviour
    {
        [SerializeField] private TransparentMaterialCouples _transparentMaterialCouples = new TransparentMaterialCouples();

        public TransparentMaterialCouples TransparentMaterialCouples => _transparentMaterialCouples;
    }
}
