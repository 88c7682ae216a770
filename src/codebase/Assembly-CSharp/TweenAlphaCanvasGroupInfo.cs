/*
 * Fades a canvas group between two alpha values over the base duration. It snaps to the starting
 * value first, so each run begins from a known alpha. Reverse runs the fade the other way.
 */
using DG.Tweening;
using UnityEngine;

public class TweenAlphaCanvasGroupInfo : TweenEffectInfo
{
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private float _startValue;
    [SerializeField]
    private float _endValue;

    protected override Tween InternalAnimate()
    {
        _canvasGroup.alpha = _startValue;
        return _canvasGroup.DOFade(_endValue, _duration);
    }

    protected override Tween InternalReverse()
    {
        _canvasGroup.alpha = _endValue;
        return _canvasGroup.DOFade(_startValue, _duration);
    }
}
