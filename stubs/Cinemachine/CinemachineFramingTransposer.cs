// Stand-in for Cinemachine.CinemachineFramingTransposer (Cinemachine): the body stage that frames the follow target; holds what is set.
namespace Cinemachine
{
    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_CameraDistance = 10f;
        public float m_XDamping = 1f;
        public float m_YDamping = 1f;
        public float m_ZDamping = 1f;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;
    }
}
