// Stand-in for Cinemachine.CinemachineTargetGroup (Cinemachine): a weighted list of transforms a camera frames.
using System;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Cinemachine's group also places its own transform at the members' center and measures their
    /// bounds; this stub only keeps the list.
    /// </summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        public void AddMember(Transform t, float weight, float radius)
        {
            int index = m_Targets.Length;
            Array.Resize(ref m_Targets, index + 1);
            m_Targets[index] = new Target { target = t, weight = weight, radius = radius };
        }

        public void RemoveMember(Transform t)
        {
            int index = FindMember(t);
            if (index < 0)
            {
                return;
            }
            Target[] targets = new Target[m_Targets.Length - 1];
            Array.Copy(m_Targets, 0, targets, 0, index);
            Array.Copy(m_Targets, index + 1, targets, index, m_Targets.Length - index - 1);
            m_Targets = targets;
        }

        // The index of the member, or -1.
        public int FindMember(Transform t)
        {
            for (int i = 0; i < m_Targets.Length; i++)
            {
                if (m_Targets[i].target == t)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
