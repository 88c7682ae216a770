/*
 * Spins a transform, or this object's own transform when none is assigned, about a world-space
 * axis at a set angular speed each frame.
 */
using UnityEngine;

public class RotateArround : MonoBehaviour
{
    [SerializeField, Tooltip("If null will take 'this'")] private Transform _toRotate = null;

    [SerializeField]
    private float _angularSpeed = 180;

    [SerializeField]
    private bool _useUnscaledTime;

    [SerializeField]
    private Vector3 EulerAngles;

    private void Update()
    {
        Transform _target = _toRotate ? _toRotate : transform;
        float now = _useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        // The axis is normalized, so only its direction counts: EulerAngles (0,2,0) with speed 180
        // turns 180 degrees per second about world Y, or 3 degrees per frame at 60 fps; a zero
        // vector gives no rotation.
        _target.Rotate(EulerAngles.normalized * now * _angularSpeed, Space.World);
    }

    public void Initialize(Vector3 angle, float angularSpeed, bool useUnscaledTime)
    {
        EulerAngles = angle;
        _angularSpeed = angularSpeed;
        _useUnscaledTime = useUnscaledTime;
    }
}
