// Stand-in for Cinemachine.CinemachineBlendDefinition (Cinemachine): how one camera blends into another; holds what is set.
namespace Cinemachine
{
    [System.Serializable]
    public struct CinemachineBlendDefinition
    {
        public float m_Time;
    }
}
