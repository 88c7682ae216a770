// Stand-in for Cinemachine.CinemachineBrain (Cinemachine): the camera's link to the live virtual camera (cuts, no blends).
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlenderSettings m_CustomBlends;

        // The live virtual camera: the active and enabled one with the highest priority, the latest activated on a tie.
        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                return FindObjectsOfType<CinemachineVirtualCameraBase>()
                    .Where(c => c.isActiveAndEnabled)
                    .OrderByDescending(c => c.m_Priority)
                    .ThenByDescending(c => c.m_ActivationStamp)
                    .FirstOrDefault();
            }
        }

        // The stand-in cuts from camera to camera: it is never blending.
        public bool IsBlending => false;
    }
}
