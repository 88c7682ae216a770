/*
 * Tweens a UI Image's whole color between two configured colors. Each direction first snaps to its
 * starting color, so reverse runs from _endColor to _startColor.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class TweenImageColorInfo : TweenEffectInfo
{
    [SerializeField] private Image _image = null;
    [SerializeField] private Color _startColor;
    [SerializeField] private Color _endColor;

    protected override Tween InternalAnimate()
    {
        _image.color = _startColor;
        return _image.DOColor(_endColor, _duration);
    }

    protected override Tween InternalReverse()
    {
        _image.color = _endColor;
        return _image.DOColor(_startColor, _duration);
    }
}
