/*
 * Scales this object linearly with the main camera's orthographic size, recomputing only when the
 * size changes and never going below a per-axis minimum.
 */
using UnityEngine;

public class ScaleWithCameraOrthoSize : MonoBehaviour
{
    [SerializeField] private float _ratio = 1;
    [SerializeField] private float _margin = 2;
    [SerializeField] private Vector3 _minimalScale;

    private Vector3 _initialScale;
    private float _previousOrthoSize;
    private void Awake()
    {
        _initialScale = transform.localScale;

        // Starts at -1 so the first Update normally sees a change and applies the scale.
        _previousOrthoSize = -1f;
    }

    private void Update()
    {
        if (Camera.main.orthographicSize != _previousOrthoSize)
        {
            _previousOrthoSize = Camera.main.orthographicSize;

            // With initial scale 1, ratio 0.5 and margin 2, a size of 6 gives 1 + 0.5·4 = 3 per
            // axis, and a size of 1 gives 0.5 before the minimum clamp.
            transform.localScale = _initialScale + (Vector3.one * _ratio * (_previousOrthoSize - _margin));
            transform.localScale = new Vector3(Mathf.Max(_minimalScale.x, transform.localScale.x), Mathf.Max(_minimalScale.y, transform.localScale.y), Mathf.Max(_minimalScale.z, transform.localScale.z));
        }
    }
}
