/*
 * Slides a transform between two configured positions, and reverse swaps them. With
 * _setupInitialPosition off, the move starts from wherever the target currently is, so only the
 * destination matters.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class TweenMoveInfo : TweenEffectInfo
{
    [SerializeField] private Transform _transform = null;
    
    [SerializeField] private bool _useAnchorPos = true;

    [SerializeField] private bool _setupInitialPosition = true;
    [ShowIf("_setupInitialPosition"), SerializeField] private Vector3 _initialPosition;
    [SerializeField] private Vector3 _endPosition;

    private Tween DoMove(Vector3 start, Vector3 end)
    {
        // In anchor mode, the z of both vectors is dropped and the RectTransform's
        // anchoredPosition is tweened; otherwise localPosition is tweened on all three axes.
        if (_useAnchorPos)
        {
            var uiComponent = _transform.ToRectTransform();
            if (_setupInitialPosition)
            {
                uiComponent.anchoredPosition = start.ToVector2XY();
            }
            return uiComponent.DOAnchorPos(end.ToVector2XY(), _duration);
        }
        else
        {
            if (_setupInitialPosition)
            {
                _transform.localPosition = start;
            }
            return _transform.DOLocalMove(end, _duration);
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
