/*
 * Fades a UI Image's alpha from _alphaStart to _alphaEnd, and back again in reverse. When
 * _setupInitialPosition is set, each direction first snaps alpha to its own start value, so the
 * fade always spans the full range.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class TweenImageAlphaInfo: TweenEffectInfo
{
    [SerializeField] private Image _image = null;
    [SerializeField] private bool _setupInitialPosition = true;
    [ShowIf("_setupInitialPosition"), SerializeField] private float _alphaStart = 0;
    [SerializeField] private float _alphaEnd = 1;

    protected override Tween InternalAnimate()
    {
        if (_setupInitialPosition)
        {
            _image.color = _image.color.CloneWithAlpha(_alphaStart);
        }

        return _image.DOFade(_alphaEnd, _duration);
    }

    protected override Tween InternalReverse()
    {
        if (_setupInitialPosition)
        {
            _image.color = _image.color.CloneWithAlpha(_alphaEnd);
        }

        return _image.DOFade(_alphaStart, _duration);
    }
}
