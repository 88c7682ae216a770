// Stand-in for Cinemachine.CinemachineBlendDefinition (Cinemachine): how one camera blends into another; holds what is set.
namespace Cinemachine
{
    [System.Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style
        {
            Cut,
            EaseInOut,
            EaseIn,
            EaseOut,
            HardIn,
            HardOut,
            Linear,
            Custom
        }

        public Style m_Style;
        public float m_Time;
    }
}
