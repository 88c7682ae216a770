/*
 * Shows one Unlockable as a shop card and handles buying it. UpdateDisplay picks one of three
 * looks (unlocked, unlockable, or blocked) from the item's own checks. A click either unlocks the
 * item and raises OnBuyed, or plays an error sound and shakes the condition text. Active-state
 * changes reported by ButtonEffectOnActive scale the card and toggle the icon bob. Every DOTween
 * animation started here is stored so that OnDestroy can kill it.
 */
using System.Collections.Generic;
using DG.Tweening;
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class ShopElementUI : MonoBehaviour
{
    [SerializeField] private Unlockable _unlockable;
    [SerializeField] private Button _button;
    [SerializeField] private ButtonEffectOnActive _buttonEffectOnActive;

    [SerializeField] private RectTransform _imageParent;
    [SerializeField] private Image _iconImage;
    [SerializeField] private SinusoidMove _iconSinusMove;

    [SerializeField] private RectTransform _textsParent;
    [SerializeField] private TMP_Text _title;

    [SerializeField] private Image _costBackground;
    [SerializeField] private TMP_Text _cost;
    [SerializeField] private TMP_Text _unlockCondition;

    [Header("Colors")]
    [SerializeField] private Color _unlockableColor;
    [SerializeField] private Color _cantUnlockColor;
    [SerializeField] private Color _unlockedColor;


    [Header("Sounds")]
    [SerializeField] private AudioClip _buySound;
    [SerializeField] private AudioClip _errorSound;

    [Header("Effect")]
    [SerializeField] private ParticleSystem _buyParticleSystem;

    public Unlockable Unlockable => _unlockable;
    public Button Button => _button;

    /// <summary>
    /// Raised after the item is unlocked and the card has already switched to its unlocked look.
    /// </summary>
    public event Action<ShopElementUI> OnBuyed;

    private List<Tweener> _onGoingDisplayTweeners = new();
    private List<Tweener> _onGoingBuyTweeners = new();
    private List<Tweener> _onGoingScalerTweeners = new();

    private Tweener _onGoingErrorShakeTweener;

    private void Awake()
    {
        // Cards with an item set in the inspector show it right away, while cards spawned by
        // ShopPanelUI receive their item through Initialize.
        if(_unlockable)
        {
            Initialize(_unlockable);
        }
        _button.onClick.AddListener(OnClick);
        _buttonEffectOnActive.OnActiveChange += OnActiveChange;
    }

    private void OnDestroy()
    {
        foreach(var tween in _onGoingDisplayTweeners)
        {
            tween.Kill();
        }
        foreach (var tween in _onGoingBuyTweeners)
        {
            tween.Kill();
        }
        foreach (var tween in _onGoingScalerTweeners)
        {
            tween.Kill();
        }
        _onGoingErrorShakeTweener?.Kill();
    }

    public void Initialize(Unlockable unlockable)
    {
        _unlockable = unlockable;
        UpdateDisplay();
    }

    private void CompleteButtonActiveOnGoingTweeners()
    {
        foreach(Tweener tween in _onGoingScalerTweeners)
        {
            // Running scale tweens jump to their end value first, so two scale tweens never fight
            // over the transform.
            if(tween.IsActive() && tween.IsPlaying())
            {
                tween.Complete();
                tween.Kill();
            }
        }
        _onGoingScalerTweeners.Clear();
    }

    private void OnActiveChange(bool active)
    {
        _iconSinusMove.enabled = active;
        CompleteButtonActiveOnGoingTweeners();
        if (active)
        {
            // Active cards grow to 110% over 0.25 s, and inactive cards return to 100%.
            _onGoingScalerTweeners.Add(transform.DOScale(1.1f, 0.25f));
        }
        else
        {
            _onGoingScalerTweeners.Add(transform.DOScale(1f, 0.25f));
        }
    }
    public void PlayEntryAnimation(float delay)
    {
        float durationMax = 0.5f;
        // With a delay of 0.2, the texts bounce open over 0.5 s and the icon over 0.375 s, both
        // starting at 0.2 s. The cost badge then pops in over 0.1 s starting at 0.45 s.
        _textsParent.localScale = new Vector3(1f, 0f, 1f);
        _onGoingDisplayTweeners.Add(_textsParent.DOScale(Vector3.one, durationMax).SetEase(Ease.OutBounce).SetDelay(delay));
        _imageParent.localScale = Vector3.zero;
        _onGoingDisplayTweeners.Add(_imageParent.DOScale(Vector3.one, durationMax * 0.75f).SetEase(Ease.OutBounce).SetDelay(delay));
        _cost.transform.parent.localScale = Vector3.zero;
        _onGoingDisplayTweeners.Add(_cost.transform.parent.DOScale(Vector3.one, 0.1f).SetDelay(delay + durationMax - 0.25f));
    }

    public void PlayBuyAnimation()
    {
        float durationMax = 1f;
        // The icon spins one full turn around Y, relative to its current rotation, at constant
        // speed, while the whole card shakes its scale for 0.5 s.
        _onGoingBuyTweeners.Add(_imageParent.DORotate(new Vector3(0, -360, 0), durationMax, RotateMode.FastBeyond360).SetRelative().SetEase(Ease.Linear));
        _onGoingBuyTweeners.Add(transform.DOShakeScale(0.5f, 0.5f, 10, 90f, true, ShakeRandomnessMode.Harmonic));
    }

    public void UpdateDisplay()
    {
        _iconImage.sprite = _unlockable.Icon;
        _title.SetLocalizedString(_unlockable.GetLocalizedName());
        _cost.text = _unlockable.Cost.ToString() + " <sprite=8 tint>";
        _unlockCondition.SetLocalizedString(_unlockable.GetUnlockConditionLocalizedString());
        // An unlocked item wins over every other state. A locked item that CanUnlock rejects shows
        // its unlock condition instead of its title.
        if (_unlockable.IsUnlocked())
        {
            SetAsUnlocked();
        }
        else if (!_unlockable.CanUnlock())
        {
            SetAsCantUnlock();
        }
        else
        {
            SetAsUnlockable();
        }
    }

    private void OnClick()
    {
        if(!_unlockable.IsUnlocked() && _unlockable.CanUnlock())
        {
            _unlockable.Unlock();
            SetAsUnlocked();
            PlayBuyAnimation();
            OnBuyed?.Invoke(this);
            GlobalSounds.Instance.UISounds.PlaySound(_buySound);
            _buyParticleSystem.Play();
        }
        else
        {
            GlobalSounds.Instance.UISounds.PlaySound(_errorSound);
            if (_onGoingErrorShakeTweener != null && _onGoingErrorShakeTweener.IsActive())
            {
                _onGoingErrorShakeTweener.Complete();
            }
            _onGoingErrorShakeTweener = _unlockCondition.transform.ToRectTransform().DOShakeAnchorPos(0.5f, 10f, 10, 90f, false, true, ShakeRandomnessMode.Harmonic);
        }
    }

    private void SetColor(Color color)
    {
        // The cost background and the button image take the state color times 0.5 and 0.75, and
        // the other parts take it unchanged.
        _costBackground.color = color.Multiply(0.5f);
        _cost.color = color;
        _button.image.color = color.Multiply(0.75f);
        _iconImage.color = color;
        _title.color = color;
    }

    private void SetAsUnlocked()
    {
        SetColor(_unlockedColor);
        _unlockCondition.SetLocalizedString(null);
        // The cost label switches to a fixed text, so its layout is rebuilt at once to fit the new
        // length.
        _cost.text = LocalizedStringDictionary.ShopUnlocked;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_cost.transform.parent.ToRectTransform());
        _title.enabled = true;
        _unlockCondition.enabled = false;
    }
    private void SetAsCantUnlock()
    {
        SetColor(_cantUnlockColor);
        _title.enabled = false;
        _unlockCondition.enabled = true;
    }
    private void SetAsUnlockable()
    {
        SetColor(_unlockableColor);
        // Set after SetColor so that the green cost text overrides the state color.
        _cost.color = Color.green;
        _title.enabled = true;
        _unlockCondition.enabled = false;
    }
}
