/*
 * Makes a UI element bounce upward from its anchored position a set number of times, each bounce
 * shorter and lower than the last. Jump restarts the sequence from the start position, Update
 * advances it, and Reset returns the element to rest. A negative _startTime marks the element as
 * at rest.
 */
using NaughtyAttributes;
using UnityEngine;

public class JumpUIEffect : MonoBehaviour
{
    [SerializeField] bool _jumpOnAwake = false;
    [SerializeField] float _count = 3f;
    [SerializeField] float _duration = 0.1f;
    [SerializeField] float _durationDownScale = 0.5f;

    [SerializeField] float _amplitude = 200f;
    [SerializeField] float _amplitudeDownScale = 0.5f;

    float _startTime;
    Vector2 _initialPosition;
    float _jumpDone = 0f;

    void Awake()
    {
        _initialPosition = transform.ToRectTransform().anchoredPosition;
        Reset();

        if (_jumpOnAwake)
        {
            Jump();
        }
    }

    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public void Jump()
    {
        _startTime = Time.time;
        _jumpDone = 0f;
        transform.ToRectTransform().anchoredPosition = _initialPosition;
    }

    void Reset()
    {
        _startTime = -1f;
        _jumpDone = 0f;
        transform.ToRectTransform().anchoredPosition = _initialPosition;
    }

    void Update()
    {
        if (_startTime < 0f)
        {
            return;
        }

        // Each bounce scales geometrically. With the defaults, bounce 0 lasts 0.1 s at 200 units,
        // bounce 1 lasts 0.05 s at 100, and bounce 2 lasts 0.025 s at 50; reaching the count of 3
        // then ends the sequence.
        float duration = _duration * Mathf.Pow(_durationDownScale, _jumpDone);
        float amplitude = _amplitude * Mathf.Pow(_amplitudeDownScale, _jumpDone);

        float time = Time.time - _startTime;
        if (time > duration)
        {
            _startTime = Time.time;
            time = Time.time - _startTime;

            _jumpDone++;

            if (_jumpDone >= _count)
            {
                Reset();
                return;
            }
        }

        // Half a sine period over the duration gives one arc that rises from 0 to 1 and falls
        // back.
        float y = Mathf.Sin((time * Mathf.PI) / duration); // Between [-1; 1]
        y = Mathf.Abs(y); // Between [0; 1]
        transform.ToRectTransform().anchoredPosition = _initialPosition + (Vector2.up * y * amplitude);
    }
}
