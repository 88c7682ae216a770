// Stand-in for Cinemachine.CinemachineComponentBase (Cinemachine): a stage of a virtual camera's pipeline.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public abstract CinemachineCore.Stage Stage { get; }
    }
}
