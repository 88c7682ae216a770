/*
 * Each time this component is enabled, shakes all gamepads at the configured low and high
 * frequencies for the set duration.
 */
using UnityEngine;

public class ShakeControllerOnEnable : MonoBehaviour
{
    [SerializeField]
    private float _lowFrequency;
    [SerializeField]
    private float _highFrequency;
    [SerializeField]
    private float _duration = 1f;
    private void OnEnable()
    {
        GamepadShakersManager.Instance.ShakeAll(_lowFrequency,_highFrequency,_duration);
    }
}
