/*
 * Rotates a transform's local rotation between two Euler angles, optionally snapping to the start
 * angle first; reverse swaps the two angles. _rotateMode decides how DOTween interprets the target
 * angle.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

public class TweenRotationInfo : TweenEffectInfo
{
    [SerializeField] private Transform _transform;
    [SerializeField] private bool _setupInitialAngle = true;
    [SerializeField] private Vector3 _initialAngle;
    [SerializeField] private RotateMode _rotateMode;
    [SerializeField] private Vector3 _wantedAngle;

    /// <summary>
    /// Falls back to this component's own transform when none is assigned. Unity's bool check on
    /// objects also makes a destroyed reference fall back.
    /// </summary>
    private Transform Transform => _transform ? _transform : transform;

    private Tween DoRotateAnimation(Vector3 startAngle, Vector3 endAngle)
    {
        if (_setupInitialAngle)
        {
            Transform.localRotation = Quaternion.Euler(startAngle);
        }

        return Transform.DOLocalRotate(endAngle, _duration, _rotateMode);
    }

    protected override Tween InternalAnimate()
    {
        return DoRotateAnimation(_initialAngle, _wantedAngle);
    }

    protected override Tween InternalReverse()
    {
        return DoRotateAnimation(_wantedAngle, _initialAngle);
    }
}
