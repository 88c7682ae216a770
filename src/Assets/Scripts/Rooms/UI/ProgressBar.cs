/*
 * Drives a UI slider whose fill color, value and canvas-group transparency are set from outside.
 * Values can be applied at once or animated toward a target in Update at _progressiveSpeed units
 * per second. Each applied value stamps a change time, and after _timeBeforeTransparentIfNotChange
 * seconds without change the group fades to the idle alpha. Full bars can use their own alpha, and
 * every alpha computed by UpdateAlpha passes through AlphaModifier before it is applied.
 */
using Modifiers;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] private Slider _slider;
    [SerializeField] private Color _fillColor = Color.white;
    [SerializeField] private CanvasGroup _canvasGroup;
    /// <summary>
    /// A negative value turns the idle fade off: no change time is recorded, and the bar is never
    /// treated as idle.
    /// </summary>
    [SerializeField] private float _timeBeforeTransparentIfNotChange = -1;
    [SerializeField] private bool _startWithNoChange = true;
    [SerializeField] private float _progressiveSpeed = 1f;

    [Header("alpha")]
    [SerializeField] private bool _changeAlpha = true;
    [SerializeField, ShowIf(nameof(_changeAlpha))]
    private float _alphaIfNoChange = 0.7f;
    [SerializeField, ShowIf(nameof(_changeAlpha))]
    private SN<float> _alphaIfFull;

    public ModifierStack<float> AlphaModifier = new ModifierStack<float>();

    private float? _lastChangeTime;

    private float _initialAlpha;
    private float? _targetValue;

    private void Awake()
    {
        SetColor(_fillColor);
        // A null change time counts as already idle, so with _startWithNoChange the bar starts
        // faded.
        _lastChangeTime = _startWithNoChange ? null : Time.time;
        _targetValue = null;
        // The alpha set on the canvas group in the scene becomes the alpha used while the bar is
        // active.
        _initialAlpha = _canvasGroup.alpha;
        AlphaModifier.OnStackChanged += (_, _) => UpdateAlpha();
        UpdateAlpha();
    }

    public Color GetColor()
    {
        return _fillColor;
    }

    public void SetColor(Color color)
    {
        _fillColor = color;
        _slider.fillRect.GetComponent<Image>().color = color;
    }

    private void SetSliderValue(float value)
    {
        _slider.value = value;
        // Called every frame while animating, so the idle timer only starts once the target is
        // reached.
        _lastChangeTime = _timeBeforeTransparentIfNotChange < 0 ? null : Time.time;
        UpdateAlpha();
    }

    public void SetValue(float value, bool progressive = false)
    {
        if (progressive)
        {
            _targetValue = value;
            return;
        }

        SetSliderValue(value);
    }

    private bool IsOvertimeOnChangeForAlpha()
    {
        if (_timeBeforeTransparentIfNotChange < 0)
        {
            return false;
        }

        if (_lastChangeTime == null)
        {
            return true;
        }

        return Time.time - _lastChangeTime > _timeBeforeTransparentIfNotChange;
    }

    private void UpdateAlpha()
    {
        if (!_changeAlpha)
        {
            return;
        }

        // While animating, the target decides the alpha, so the full-bar alpha applies as soon as
        // the target is 1 or more.
        float currentValue = _targetValue ?? _slider.value;
        float alpha;
        if (_alphaIfFull.HasValue && currentValue >= 1f)
        {
            alpha = _alphaIfFull.Value;
        }
        else if (IsOvertimeOnChangeForAlpha())
        {
            alpha = _alphaIfNoChange;
        }
        else
        {
            alpha = _initialAlpha;
        }
        _canvasGroup.alpha = AlphaModifier.Compute(alpha);
    }

    private void Update()
    {
        if (_targetValue != null)
        {
            float target = _targetValue.Value;
            float value = _slider.value;
            float s1 = Mathf.Sign(target - value);
            float diff = s1 * Time.deltaTime * _progressiveSpeed;
            float newValue = value + diff;
            float s2 = Mathf.Sign(target - newValue);
            // A sign change means the step overshot: value 0.9, target 1, speed 1, deltaTime 0.2
            // gives 1.1, so the value snaps to 1 and the animation ends.
            if (newValue == target || s2 != s1)
            {
                newValue = target;
                _targetValue = null;
                UpdateAlpha();
            }
            SetSliderValue(newValue);
        }
        if (IsOvertimeOnChangeForAlpha())
        {
            // Null still reads as idle, so from then on this branch runs again each frame until
            // the next value change.
            _lastChangeTime = null;
            UpdateAlpha();
        }
    }

    private void SetAlpha(float alpha)
    {
        if (!_changeAlpha)
        {
            return;
        }

        _canvasGroup.alpha = alpha;
    }

    public void SetAlphaIfFull(float? alpha)
    {
        // This path sets the alpha directly without AlphaModifier, and it checks the current
        // slider value rather than any pending target.
        _alphaIfFull = (SN<float>)alpha;

        if (_alphaIfFull.HasValue && _slider.value >= 1f)
        {
            SetAlpha(_alphaIfFull.Value);
        }
        else
        {
            SetAlpha(_alphaIfNoChange);
        }
    }
}
