/*
 * Shakes a transform's position using the configured strength, vibrato and randomness. Reverse
 * plays the same shake, since a shake has no direction.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class TweenShakeInfo : TweenEffectInfo
{
    [SerializeField] private Transform _transform = null;
    [SerializeField] private float _strength = 1f;
    [SerializeField] private int _vibrato = 10;
    [SerializeField] private float _randomness = 90f;
    [SerializeField] private bool _onCompleteStayOnOriginalPosition = true;
    [SerializeField] private bool _fadeout = false;
    [SerializeField] private ShakeRandomnessMode _randomnessMode = ShakeRandomnessMode.Full;

    protected override Tween InternalAnimate()
    {
        var value = _transform.DOShakePosition(_duration, _strength, _vibrato, _randomness, false, _fadeout, _randomnessMode);

        // Rewinding on completion returns the transform to the position it had when the shake
        // began, removing any final offset left by the random motion.
        if (_onCompleteStayOnOriginalPosition)
        {
            value.OnComplete(() =>
            {
                value.Rewind(true);
            });
        }

        return value;
    }

    protected override Tween InternalReverse()
    {
        return InternalAnimate();
    }
}
