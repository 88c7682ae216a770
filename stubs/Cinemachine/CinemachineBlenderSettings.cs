// Stand-in for Cinemachine.CinemachineBlenderSettings (Cinemachine): the custom blends between named cameras; holds what is set.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBlenderSettings : ScriptableObject
    {
        [System.Serializable]
        public struct CustomBlend
        {
            public string m_From;
            public CinemachineBlendDefinition m_Blend;
        }

        public CustomBlend[] m_CustomBlends = new CustomBlend[0];
    }
}
