// Stand-in for Cinemachine.CinemachineTrackedDolly (Cinemachine): the body stage that places the camera on a path; holds what is set.
namespace Cinemachine
{
    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public float m_PathPosition;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;
    }
}
