// Stand-in for Cinemachine.CinemachineVirtualCameraBase (Cinemachine): a virtual camera with a priority, targets and extensions.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        private static int s_ActivationCount;

        public int m_Priority = 10;

        internal int m_ActivationStamp;
        internal readonly List<CinemachineExtension> m_Extensions = new List<CinemachineExtension>();

        public abstract Transform Follow { get; set; }

        public abstract Transform LookAt { get; set; }

        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;

        public void AddExtension(CinemachineExtension extension)
        {
            if (!m_Extensions.Contains(extension))
            {
                m_Extensions.Add(extension);
            }
        }

        public void RemoveExtension(CinemachineExtension extension) => m_Extensions.Remove(extension);

        // Puts the camera at once where it is asked to be.
        public virtual void ForceCameraPosition(Vector3 pos, Quaternion rot)
        {
            transform.SetPositionAndRotation(pos, rot);
        }

        // Among cameras of equal priority, the brain takes the one made active last.
        protected virtual void OnEnable()
        {
            m_ActivationStamp = ++s_ActivationCount;
        }
    }
}
