/*
 * Handles one difficulty option button: a click raises OnSelected with the button itself, and the
 * owning list then calls SetAsSelected or SetAsNotSelected. Selection tints the button, can
 * recolour its text, scales it up with a DOTween tween and plays the announcer line for its index.
 * Deselection restores the colours captured in Awake and scales the button back.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class DifficultySelectionButton : MonoBehaviour
{
    public GameDifficulty GameDifficulty { get { return _gameDifficulty; } }
    [SerializeField]
    private GameDifficulty _gameDifficulty;
    [SerializeField]
    private int _index;
    public int Index { get { return _index; } }
    /// <summary>
    /// Inspector colours captured in Awake, used as the reset target by SetAsNotSelected.
    /// </summary>
    private ColorBlock _initialButtonColors;
    private Button _button;
    private ButtonEffectOnActive _buttonEffects;
    private Tween _tween;
    private Vector3 _initialScale;

    public event Action<DifficultySelectionButton> OnSelected;
    private void Awake()
    {
        _button = GetComponent<Button>();
        _buttonEffects = GetComponent<ButtonEffectOnActive>();
        _initialButtonColors = _button.colors;
        _button.onClick.AddListener(OnClicked);
        _initialScale = transform.localScale;
    }

    /// <summary>
    /// Resets the look when the button is hidden, so a reopened menu starts unhighlighted until its
    /// owner selects one again.
    /// </summary>
    private void OnDisable()
    {
        SetAsNotSelected();
    }

    private void OnClicked()
    {
        OnSelected?.Invoke(this);
    }

    public void SetAsSelected()
    {
        _button.SetColor(_initialButtonColors.selectedColor);
        if (_buttonEffects.TextColorOnSelected.HasValue)
        {
            _button.GetText().color = _buttonEffects.TextColorOnSelected.Value;
            _buttonEffects.DoTextColorReset = false;

        }
        // Completes the running tween first, so its end state is applied at once and two scale
        // tweens never run together. For example, reselecting during the 0.1 s shrink snaps back
        // to the initial scale, then grows to 1.15×.
        _tween?.Complete();
        _tween = transform.DOScale(_initialScale * 1.15f, 0.25f);
        GlobalSounds.Instance.AnnouncerPlayer.PlayDifficulty(_index);
    }

    public void SetAsNotSelected()
    {
        _button.colors = _initialButtonColors;
        _button.GetText().color = _buttonEffects.TextColorDefault;
        // Sets back to true the DoTextColorReset flag that SetAsSelected clears when it applies a
        // selected text colour.
        _buttonEffects.DoTextColorReset = true;
        _tween?.Complete();
        _tween = transform.DOScale(_initialScale, 0.1f);
    }
}
