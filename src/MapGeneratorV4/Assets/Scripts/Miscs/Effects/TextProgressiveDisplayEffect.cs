/*
 * Reveals a TMP_Text progressively by character, word or line, raising the matching maxVisible
 * limit by one every _timeBetweenDisplay seconds. SetText hides the new text and sets the interval
 * to 1/_defaultSpeed. The timed overload instead spreads the whole reveal over a given duration by
 * dividing it by the unit count; when the object is inactive, that computation is stored and done
 * in OnEnable. OnDisplayNew fires on each step and OnDisplayFinished when every unit is visible.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using TMPro;
using UnityEngine.Localization;

public class TextProgressiveDisplayEffect : MonoBehaviour
{
    public event Action OnDisplayNew;
    public event Action OnDisplayFinished;
    [SerializeField]
    private TMP_Text _text;
    [SerializeField]
    private float _defaultSpeed = 1f;
    [SerializeField]
    private AnimationType _animationType;
    [SerializeField]
    private bool _useUnscaledTime;
    private float _time;
    private float _timeBetweenDisplay = 1f;
    /// <summary>
    /// Holds a pending total duration set while inactive. OnEnable consumes it and clears it.
    /// </summary>
    private float? _timeToDisplay;

    public enum AnimationType
    {
        Char,
        Word,
        Line
    }

    public AnimationType GetAnimationType()
	{
        return _animationType;
	}
    public string CurrentText => _text.text;

    private void Awake()
    {
		if (_text == null)
		{
            _text = GetComponent<TMP_Text>();
		}
        // Forced so that text already in the component starts hidden and animates from the
        // beginning.
        SetText(_text.text, true);
    }

    private void OnEnable()
    {
		if (_timeToDisplay.HasValue)
		{
            ComputeTimeBetweenDisplayWithTimeToDisplay(_timeToDisplay.Value);
            _timeToDisplay = default;
		}
    }

    public void SetText(string text, bool force = false)
    {
        // Setting the same text without force is a no-op and keeps the current reveal progress.
        if (!force && this._text.text == text)
            return;
        this._text.text = text;

        ResetMaxVisibility();
        _time = 0f;
        // _defaultSpeed is units per second. For example, a speed of 20 gives 0.05 s per unit.
        _timeBetweenDisplay = 1f / _defaultSpeed;
        _timeToDisplay = default;
    }
    public void SetText(LocalizedString localizedString)
    {
        this.SetText(localizedString.GetLocalizedString());
    }

    private int GetCurrentlyDisplaidCount()
    {
        switch (this._animationType)
        {
			case AnimationType.Char:
				return _text.maxVisibleCharacters;
            case AnimationType.Word:
                return _text.maxVisibleWords;
            case AnimationType.Line:
                return _text.maxVisibleLines;
            default:
                throw new NotImplementedEnumException(this._animationType);
        }
    }

    private int GetToDisplayCount()
    {
        var textInfo = _text.textInfo;
        switch (this._animationType)
        {
            case AnimationType.Char:
                return textInfo.characterCount;
            case AnimationType.Word:
                return textInfo.wordCount;
            case AnimationType.Line:
                return textInfo.lineCount;
            default:
                throw new NotImplementedEnumException(this._animationType);
        }
    }

    private void ComputeTimeBetweenDisplayWithTimeToDisplay(float timeToDisplay)
    {
        // Forces TMP to rebuild its layout so textInfo counts reflect the new text before
        // dividing.
        _text.ForceMeshUpdate();
        int toDisplayCount = GetToDisplayCount();
        // With no units to show, the interval becomes 0 and the division by zero is avoided.
        if (toDisplayCount == 0)
        {
            this._timeBetweenDisplay = 0f;
            return;
        }
        // For example, 2 s over 40 characters gives 0.05 s per character.
        this._timeBetweenDisplay = timeToDisplay / toDisplayCount;
    }
    public void SetText(string text, float timeToDisplay)
    {
        // Identical text returns before the duration is applied, so the running timing is left
        // unchanged.
        if (this._text.text == text) return;
        this.SetText(text);
        if(!this.gameObject.activeInHierarchy)
        {
            this._timeToDisplay = timeToDisplay;
            return;
        }
        ComputeTimeBetweenDisplayWithTimeToDisplay(timeToDisplay);
    }

    private void ResetMaxVisibility()
    {
        // Lifts all three limits first so that only the limit for the current animation type
        // restricts the text.
        _text.maxVisibleCharacters = 999999;
        _text.maxVisibleWords = 999999;
        _text.maxVisibleLines = 999999;

        switch (this._animationType)
        {
            case AnimationType.Char:
                _text.maxVisibleCharacters = 0;
                return;
            case AnimationType.Word:
                _text.maxVisibleWords = 0;
                return;
            case AnimationType.Line:
                _text.maxVisibleLines = 0;
                return;
            default:
                throw new NotImplementedEnumException(this._animationType);
        }
    }

    private void IncrementMaxVisibility()
    {
		switch (this._animationType)
		{
			case AnimationType.Char:
				_text.maxVisibleCharacters++;
                break;
			case AnimationType.Word:
				_text.maxVisibleWords++;
                break;
			case AnimationType.Line:
				_text.maxVisibleLines++;
                break;
		}
        OnDisplayNew?.Invoke();

        if (this.IsDisplayFinished())
        {
            OnDisplayFinished?.Invoke();
        }
    }

    private void Update()
    {
        if (this.IsDisplayFinished())
            return;
        _time += this._useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        // Subtracting the interval keeps the leftover time, but only one unit is revealed per
        // frame even if several intervals have passed.
        if (this._time >= this._timeBetweenDisplay)
        {
            this._time -= this._timeBetweenDisplay;
            IncrementMaxVisibility();
        }
    }

    public bool IsDisplayFinished()
    {
        // Compares the revealed limit with TMP's unit count from its last layout; once the count
        // is reached, Update stops advancing.
        return (this.GetCurrentlyDisplaidCount() >= this.GetToDisplayCount());
    }

    /// <summary>
    /// NaughtyAttributes shows this as an inspector button. It restarts the reveal of the current
    /// text.
    /// </summary>
    [Button]
    public void ResetDisplay()
    {
        SetText(_text.text, true);
    }
}
