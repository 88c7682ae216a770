/*
 * Grows the range weapon's range multiplier while the hero stands still, up to a maximum, and
 * drops it back to 1 as soon as the hero moves.
 */
using Modifiers;
using UnityEngine;

public class NotMovingIncreaseRangeModifier: HeroModifier
{
    [SerializeField]
    private float _tolerance = 0.1f;

    [SerializeField]
    private float _rangeMaxRatio = 2;

    public float RangeMaxRatio => _rangeMaxRatio;

    [SerializeField]
    private float _timeToBeFullRange = 5;

    private Vector3 _lastCheckPosition;
    private MultiplyFloatModifier _rangeModifier;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        _lastCheckPosition = hero.transform.position;
        _rangeModifier = hero.GetRangeWeapon().RangeModifier.AddMultiply(1);
    }

    void Update()
    {
        // Distance is measured from the last reset position, so slow drift adds up until it passes
        // the tolerance.
        Vector3 hasMoved = _lastCheckPosition - _hero.transform.position;
        if (hasMoved.magnitude >= _tolerance)
        {
           _rangeModifier.Set(1);
           _lastCheckPosition = _hero.transform.position;
           return;
        }
        var currentValue = _rangeModifier.Get();
        if (currentValue >= _rangeMaxRatio)
        {
            return;
        }
        
        // The rate is the max ratio over the time to full range, starting from 1. With 2 and 5,
        // the multiplier gains 0.4 per second and reaches 2 after 2.5 seconds.
        var newValue = currentValue +  Time.deltaTime * _rangeMaxRatio / _timeToBeFullRange;
        if (newValue >= _rangeMaxRatio)
        {
            newValue = _rangeMaxRatio;
        }
        if(_rangeModifier.Get() != newValue)
            _rangeModifier.Set(newValue);
    }
}
