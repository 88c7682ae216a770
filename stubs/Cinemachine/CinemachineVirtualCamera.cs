// Stand-in for Cinemachine.CinemachineVirtualCamera (Cinemachine): targets, lens and pipeline components; holds what is set.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f, OrthographicSize = 5f, NearClipPlane = 0.1f, FarClipPlane = 5000f };

        public override Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public override Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        // The pipeline components live on the camera's object or on its children (Cinemachine keeps them on a hidden child).
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T component = GetComponent<T>();
            return component != null ? component : GetComponentInChildren<T>(true);
        }

        public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
        {
            foreach (CinemachineComponentBase component in GetComponentsInChildren<CinemachineComponentBase>(true))
            {
                if (component.Stage == stage)
                {
                    return component;
                }
            }
            return null;
        }
    }
}
