// Stand-in for Cinemachine.CinemachineBasicMultiChannelPerlin (Cinemachine): the noise stage (camera shake); holds what is set.
namespace Cinemachine
{
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Noise;
    }
}
