/*
 * Scales a transform between _initialScale and _endScale, and reverse swaps them. With
 * _setInitalValue on, the local scale is set to the direction's start first; DOScale then drives
 * that same localScale.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class TweenScaleInfo : TweenEffectInfo
{
    [SerializeField] private Transform _transform = null;
    [SerializeField] private bool _setInitalValue = true;

    [ShowIf("_setInitalValue")]
    [SerializeField] private Vector3 _initialScale;

    [SerializeField] private Vector3 _endScale;

    protected override Tween InternalAnimate()
    {
        if (_setInitalValue)
        {
            _transform.localScale = _initialScale;
        }

        return _transform.DOScale(_endScale, _duration);
    }

    protected override Tween InternalReverse()
    {
        if (_setInitalValue)
        {
            _transform.localScale = _endScale;
        }

        return _transform.DOScale(_initialScale, _duration);
    }
}
