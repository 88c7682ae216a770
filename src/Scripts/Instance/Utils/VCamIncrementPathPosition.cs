/*
 * While the virtual camera is enabled, moves its tracked-dolly path position linearly from 0 to 1
 * over _duration seconds; because Lerp clamps, the position then stays at 1.
 */
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class VCamIncrementPathPosition : MonoBehaviour
{
    [SerializeField] private float _duration = 1f;

    private float _time;

    private void Awake()
    {
        // Time accumulates only while the camera is enabled and is reset only here, so re-enabling
        // resumes the move rather than restarting it.
        _time = 0f;
    }


    private void Update()
    {
        var c = GetComponent<CinemachineVirtualCamera>();
        if (c.enabled)
        {
            _time += Time.deltaTime;

            c.GetCinemachineComponent<CinemachineTrackedDolly>().m_PathPosition = Mathf.Lerp(0f, 1f, _time / _duration);
        }
    }
}
