/*
 * Each frame drops targets whose Transform was destroyed from the Cinemachine target group.
 */
using Cinemachine;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CinemachineTargetGroup))]
public class TargetGroupRemoveMissing : MonoBehaviour
{
    CinemachineTargetGroup _targetGroup;

    private void Awake()
    {
        _targetGroup = GetComponent<CinemachineTargetGroup>();
    }

    void Update()
    {
        var newTargets = _targetGroup.m_Targets.Where(t => t.target).ToArray();
        // The array is replaced only when something was removed, not every frame.
        if (newTargets.Length != _targetGroup.m_Targets.Length)
            _targetGroup.m_Targets = newTargets;
    }
}
