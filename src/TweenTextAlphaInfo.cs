/*
 * Fades a TextMeshPro text's alpha from _alphaStart to _alphaEnd, and back the other way in
 * reverse. With _setupInitialPosition on, alpha first snaps to the start value of the chosen
 * direction, so each play covers the full range.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TweenTextAlphaInfo: TweenEffectInfo
{
    [SerializeField] private TMPro.TMP_Text _text = null;
    [SerializeField] private bool _setupInitialPosition = true;
    [ShowIf("_setupInitialPosition"), SerializeField] private float _alphaStart = 0;
    [SerializeField] private float _alphaEnd = 1;

    protected override Tween InternalAnimate()
    {
        // Logs the object's full hierarchy path so a missing text reference can be located in the
        // scene.
        if (_text == null)
        {
            Debug.LogError(GameObjectUtils.GetFullPath(gameObject) + " TweenTextAlpha - Text invalid");
        }

        if (_setupInitialPosition)
        {
            _text.color = _text.color.CloneWithAlpha(_alphaStart);
        }

        return _text.DOFade(_alphaEnd, _duration);
    }

    protected override Tween InternalReverse()
    {
        if (_setupInitialPosition)
        {
            _text.color = _text.color.CloneWithAlpha(_alphaEnd);
        }

        return _text.DOFade(_alphaStart, _duration);
    }
}
