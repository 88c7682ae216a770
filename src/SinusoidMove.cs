/*
 * Moves an object back and forth along a set direction around the position it had at Start, in
 * local or world space, and returns it there when disabled.
 */
using UnityEngine;

public class SinusoidMove : MonoBehaviour
{
    [SerializeField]
    private float _amplitude = 1;
    [SerializeField]
    private float _speed = 1;
    [SerializeField]
    private float _tOffset = -1;
    [SerializeField]
    private Vector3 _direction;

    [SerializeField]
    private bool _useLocalPosition = true;
    [SerializeField, ReadOnlyField]
    private Vector3 _initialPosition;
    [SerializeField]
    private bool _useUnscaledTime;

    private bool _started;

    private void Start()
    {
        _started = true;
        _initialPosition = _useLocalPosition ? transform.localPosition : transform.position;
        // A negative offset, as by default, is replaced by a random phase in [0, 10), so instances
        // left at the default start at different phases.
        if (_tOffset < 0)
        {
            _tOffset = Random.Range(0f, 10f);
        }
    }

    private void Update()
    {
        float t = _useUnscaledTime ? Time.unscaledTime : Time.time;
        // The position is recomputed from absolute time each frame, not accumulated. The factor
        // sin(...) * amplitude * 0.5 lies in [-amplitude/2, amplitude/2], so amplitude 2 gives a
        // total travel of 2 units along the normalized direction.
        Vector3 nextPos = _initialPosition + _direction.normalized.Multiply(Mathf.Sin(t * _speed + _tOffset) * _amplitude * .5f);
        if (_useLocalPosition)
        {
            transform.localPosition = nextPos;
        }
        else
        {
            transform.position = nextPos;
        }
    }

    private void OnDisable()
    {
        // Without this guard, disabling before Start would move the object to a position that was
        // never captured.
        if (!_started) { return; }
        if (_useLocalPosition)
        {
            transform.localPosition = _initialPosition;
        }
        else
        {
            transform.position = _initialPosition;
        }
    }
}
