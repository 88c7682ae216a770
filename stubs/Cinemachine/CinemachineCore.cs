// Stand-in for Cinemachine.CinemachineCore (Cinemachine): the pipeline stages of a virtual camera's components.
namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise
        }
    }
}
