/*
 * Makes a transform jump from _initialPosition to _endPosition, or the other way in reverse,
 * always snapping to the start position first. _jumpPower sets the arc height and _numJumps the
 * number of bounces over _duration.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class TweenJumpInfo : TweenEffectInfo
{
    [SerializeField] private Transform _transform = null;

    [SerializeField] private bool _useAnchorPos = true;

    [SerializeField] private Vector3 _initialPosition;
    [SerializeField] private Vector3 _endPosition;

    [SerializeField] private float _jumpPower = 1f;
    [SerializeField] private int _numJumps = 3;

    private Tween DoMove(Vector3 start, Vector3 end)
    {
        // Anchor mode treats the transform as a RectTransform and uses only the x and y of the
        // vectors; otherwise the full Vector3 is used as the local position.
        if (_useAnchorPos)
        {
            var uiComponent = _transform.ToRectTransform();
            uiComponent.anchoredPosition = start.ToVector2XY();

            return uiComponent.DOJumpAnchorPos(end.ToVector2XY(), _jumpPower, _numJumps, _duration);
        }
        else
        {
            _transform.localPosition = start;
            return _transform.DOLocalJump(end, _jumpPower, _numJumps, _duration);
        }
    }

    protected override Tween InternalAnimate()
    {
        return DoMove(_initialPosition, _endPosition);
    }

    protected override Tween InternalReverse()
    {
        return DoMove(_endPosition, _initialPosition);
    }
}
