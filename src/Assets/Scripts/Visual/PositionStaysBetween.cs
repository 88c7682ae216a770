/*
 * Clamps a rigidbody's height between _yMin and _yMax on every physics step, leaving x and z
 * untouched. For example, a height of 0.3 becomes 0.2.
 */
using UnityEngine;

public class PositionStaysBetween : MonoBehaviour
{
    [SerializeField] private float _yMin = 0.05f;
    [SerializeField] private float _yMax = 0.2f;
    [SerializeField] private Rigidbody _rididBody;

    private void FixedUpdate()
    {
        // The clamp writes Rigidbody.position directly, which moves the body without going through
        // interpolation.
        if (_rididBody.position.y < _yMin)
            _rididBody.position = _rididBody.position.WithY(_yMin);
        else if (_rididBody.position.y > _yMax)
            _rididBody.position = _rididBody.position.WithY(_yMax);
    }
}
