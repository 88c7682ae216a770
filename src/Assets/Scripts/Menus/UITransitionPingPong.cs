/*
 * Swings the effect factor of the required UITransitionEffect between _min and _max every frame,
 * in scaled time. A sweep from 0 to 1 takes the effect player's duration.
 */
using Coffee.UIEffects;
using UnityEngine;

[RequireComponent(typeof(UITransitionEffect))]
public class UITransitionPingPong : MonoBehaviour
{
    [SerializeField]
    private float _max = 1;
    [SerializeField]
    private float _min;

    private UITransitionEffect _uiTransitionEffect;

    private float _sign = 1;

    void Awake()
    {
        _uiTransitionEffect = GetComponent<UITransitionEffect>();
    }

    void Update()
    {
        var value = _uiTransitionEffect.effectFactor + _sign * Time.deltaTime / _uiTransitionEffect.effectPlayer.duration;
        _uiTransitionEffect.effectFactor = Mathf.Clamp(value, _min, _max);
        // The direction flips only after the unclamped value passes a bound, while the stored
        // factor is clamped. Example: with duration 2, factor 0.99 and a 0.04 s frame, the value
        // is 1.01, stored as 1, and the sign becomes -1.
        if (_sign > 0 && value > _max)
        {
            _sign = -1;
        }
        else if (_sign < 0 && value < _min)
        {
            _sign = 1;
        }
    }
}
