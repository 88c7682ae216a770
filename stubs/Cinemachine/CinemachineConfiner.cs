// Stand-in for Cinemachine.CinemachineConfiner (Cinemachine): keeps the camera inside a volume; holds what is set.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineConfiner : CinemachineExtension
    {
        public enum Mode
        {
            Confine2D,
            Confine3D
        }

        public Mode m_ConfineMode;
        public Collider m_BoundingVolume;
    }
}
