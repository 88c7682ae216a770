// Stand-in for Cinemachine.ICinemachineCamera (Cinemachine): a camera the brain can make live.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        GameObject VirtualCameraGameObject { get; }
    }
}
