/*
 * Drives a button's highlight look from its selection and pointer state. On each select, deselect,
 * pointer enter or pointer exit event from UIEventsStates, UpdateDisplay recomputes whether the
 * button is active. Only when that changes does it apply or revert the object toggles, outline
 * colors, scale tween, sound, sprite and text color. Awake captures the default sprite and text
 * color that deactivation restores, and OnEnable forces a full refresh so a state that changed
 * while disabled is shown. OnDestroy removes the listeners that Awake registered.
 */
using Coffee.UIEffects;
using DG.Tweening;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(UIEventsStates))]
public class ButtonEffectOnActive : MonoBehaviour
{
    private Button _button = default;
    private UIEventsStates _uiEventsState = default;

    [SerializeField] private GameObjectsActiver _onSelected = default;

    [Header("Outline")]
    [SerializeField] private Outline[] _outlines = default;
    [SerializeField] private bool _enableOutlineOnActive = default;
    [SerializeField] private Color _outlineColorWhenActive = Color.green;

    [Header("Audio")]
    [SerializeField] private AudioClip _soundOnActive = default;
    [SerializeField] private AudioClip _soundOnClick = default;

    [Header("Scale")]
    [SerializeField] private float _scaleOnActive = 1.1f;

    [Header("Image")]
    [SerializeField] private Sprite _imageOnSelected = default;
    private Sprite _imageDefault = default;

    /// <summary>
    /// When this has no value, the text color is left untouched in both states.
    /// </summary>
    [SerializeField] private SN<Color> _textColorOnSelected = default;
    private Color _textColorDefault = default;
    /// <summary>
    /// When false, deactivating keeps the selected text color instead of restoring the default one.
    /// </summary>
    public bool DoTextColorReset = true;

    private bool _isActive = false;
    /// <summary>
    /// Only one scale tween is tracked, and starting a new one completes the previous one first.
    /// </summary>
    private Tween _activeTween = default;
    private TMPro.TMP_Text _text = default;

    public Action<bool> OnActiveChange = default;

    public Nullable<Color> TextColorOnSelected => (Nullable<Color>)_textColorOnSelected;
    public Color TextColorDefault => _textColorDefault;

    public bool IsActive => _isActive;


    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);

        _uiEventsState = GetComponent<UIEventsStates>();
        _uiEventsState.OnSelect += OnSelected;
        _uiEventsState.OnDeselect += OnUnSelected;
        _uiEventsState.OnPointerEnter += OnPointerEnter;
        _uiEventsState.OnPointerExit += OnPointerExit;

        _text = _button.GetComponentInChildren<TMPro.TMP_Text>();

        _imageDefault = _button.image.sprite;
        // Requires a TMP_Text under the button. Awake runs before Start and OnEnable, so these
        // defaults exist before the first UpdateDisplay.
        _textColorDefault = _text.color;
    }

    private void Start()
    {
        UpdateDisplay();
    }

    private void OnEnable()
    {
        UpdateDisplay(true);
    }

    private void OnDestroy()
    {
        _button.onClick.RemoveListener(OnClick);

        _uiEventsState.OnSelect -= OnSelected;
        _uiEventsState.OnDeselect -= OnUnSelected;
        _uiEventsState.OnPointerEnter -= OnPointerEnter;
        _uiEventsState.OnPointerExit -= OnPointerExit;
    }

    private void OnDisable()
    {
        // Killing a running tween would leave the button at a partial scale, so the scale is reset
        // to one. The forced update in the next OnEnable rebuilds it.
        if(_activeTween != null && _activeTween.IsActive())
        {
            _activeTween.Kill();
            _activeTween = null;
            transform.localScale = Vector3.one;
        }
    }

    private void OnPointerExit(UIEventsStates states)
    {
        UpdateDisplay();
    }
    private void OnPointerEnter(UIEventsStates states)
    {
        UpdateDisplay();
    }
    private void OnUnSelected(UIEventsStates states)
    {
        UpdateDisplay();
    }
    private void OnSelected(UIEventsStates states)
    {
        UpdateDisplay();
    }

    private bool ShouldBeActive()
    {
        // A non-interactable button is never active, even when it is selected or hovered.
        return _button.interactable && (_uiEventsState.IsSelected || _uiEventsState.PointerIsIn);
    }

    private void UpdateDisplay(bool force = false)
    {
        bool lastIsActive = _isActive;

        _isActive = ShouldBeActive();

        // Returning early on an unchanged state stops the sound and tween from replaying on each
        // duplicate event. The force flag bypasses this check.
        if(!force && lastIsActive == _isActive)
        {
            return;
        }

        if (_isActive)
        {
            _onSelected.Apply();
        }
        else
        {
            _onSelected.Revert();
        }

        foreach(Outline outline in _outlines)
        {
            if (!outline)
            {
                Debug.LogWarning(gameObject.GetFullPath() + " - Outline is dead.");
                continue;
            }

            if (_enableOutlineOnActive)
            {
                outline.enabled = _isActive;
            }
            // The color changes even when _enableOutlineOnActive is false, and white is the
            // inactive color.
            outline.effectColor = _isActive ? _outlineColorWhenActive : Color.white;
        }

        if(_scaleOnActive != 1f)
        {
            if(_activeTween != null && _activeTween.IsActive())
            {
                // Completing snaps the old tween to its end value before the opposite tween
                // starts. For example, a grow to 1.1 interrupted halfway jumps to 1.1, then
                // shrinks back to 1 over 0.1 seconds.
                _activeTween.Complete();
            }

            if (_isActive)
            {
                _activeTween = transform.DOScale(Vector3.one * _scaleOnActive, 0.25f).SetEase(Ease.OutBounce);
            }
            else
            {
                _activeTween = transform.DOScale(Vector3.one * 1f, 0.1f).SetEase(Ease.OutBounce);
            }

            // Independent update makes DOTween run this tween on unscaled time, so it still
            // animates while Time.timeScale is zero.
            _activeTween.SetUpdate(true);
        }

        if (_isActive)
        {
            GlobalSounds.Instance.UISounds.PlaySound(_soundOnActive, null, null, UnityEngine.Random.Range(0.75f, 1.25f));
        }

        if (_imageOnSelected)
        {
            _button.image.sprite = _isActive ? _imageOnSelected : _imageDefault;
        }

        if (_textColorOnSelected.HasValue)
        {
            if (_isActive)
            {
                _text.color = _textColorOnSelected.Value;
            }
            else if (DoTextColorReset)
            {
                _text.color = _textColorDefault;
            }
        }

        OnActiveChange?.Invoke(_isActive);
    }

    private void OnClick()
    {
        GlobalSounds.Instance.UISounds.PlaySound(_soundOnClick);
    }

    /// <summary>
    /// The outlines are recolored at once only while the button is active. Otherwise the stored
    /// color takes effect on the next activation.
    /// </summary>
    public void SetOutlineColorWhenActive(Color color)
    {
        _outlineColorWhenActive = color;
        if (_isActive)
        {
            foreach (Outline outline in _outlines)
            {
                outline.effectColor = color;
            }
        }
    }
}
