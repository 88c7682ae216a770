// Stand-in for Cinemachine.CinemachineExtension (Cinemachine): an add-on of a virtual camera.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineExtension : MonoBehaviour
    {
    }
}
