/*
 * Base component for one configurable DOTween effect. Subclasses build the raw tween in
 * InternalAnimate or InternalReverse, and Animate then layers the shared inspector settings on
 * top: delay, ease, unscaled time, relative, from and loops. Each Animate call first runs Cleanup,
 * which completes and kills the previous tween, so each component tracks one tween at a time.
 * Reverse playback can mirror the ease, so an In curve becomes its Out counterpart.
 */
using DG.Tweening;
using NaughtyAttributes;
using System;
using UnityEngine;

public abstract class TweenEffectInfo : MonoBehaviour
{
    [SerializeField] private float _delay = 0;
    /// <summary>
    /// When this has no value, Animate leaves the tween's default ease untouched.
    /// </summary>
    [SerializeField] private SN<Ease> _ease;
    /// <summary>
    /// When true, reversed animations use the mirrored ease from GetReversedEase instead of the
    /// configured one.
    /// </summary>
    [SerializeField] private bool _reverseEaseOnReverse = true;
    [SerializeField] private bool _isRelative = false;

    [Tooltip("If used by a TweenEffectOnUI or any aggregator. Specify that value there, cause it needs to be specified on the sequence in that case.")]
    [SerializeField] private bool _useUnscaleTime = false;

    [SerializeField] private bool _from = false;

    [SerializeField] protected float _duration = 0.5f;

    [SerializeField] private bool _loop = false;

    /// <summary>
    /// Read only when _loop is true, so it must be filled in whenever looping is enabled.
    /// </summary>
    [System.Serializable]
    public class LoopInfo
    {
        [SerializeField] public SN<int> LoopCount;
        [SerializeField] public LoopType LoopType = LoopType.Restart;
    }

    [ShowIf("_loop"), SerializeField] private LoopInfo _loopInfo = null;

    /// <summary>
    /// Tween from the last Animate call, cleared by Cleanup.
    /// </summary>
    private Tween _tween = null;
    public bool UseUnscaleTime => _useUnscaleTime;

    protected abstract Tween InternalAnimate();
    protected abstract Tween InternalReverse();
    /// <summary>
    /// Hook for subclasses, called by Cleanup before the previous tween is completed and killed.
    /// </summary>
    public virtual void InternalCleanup()
    {
    }

    private void Cleanup()
    {
        InternalCleanup();
        // Completing before killing leaves the target at the interrupted animation's end values
        // rather than somewhere midway.
        if (_tween != null && _tween.IsActive())
        {
            _tween.Complete();
            DG.Tweening.TweenExtensions.Kill(_tween);
        }

        _tween = null;
    }

    /// <summary>
    /// Unlike Cleanup, this only kills the tween without completing it, so no final values are
    /// applied.
    /// </summary>
    private void OnDestroy()
    {
        if (_tween != null && _tween.IsActive())
        {
            DG.Tweening.TweenExtensions.Kill(_tween);
        }
    }

    /// <summary>
    /// Swaps In and Out variants, for example InBack becomes OutBack. Symmetric InOut eases,
    /// Linear, Flash and Unset map to themselves, and any ease not listed falls back to Unset.
    /// </summary>
    private Ease GetReversedEase(Ease ease)
    {
        switch (ease)
        {
            case Ease.Unset:
                return Ease.Unset;
            case Ease.Linear:
                return Ease.Linear;
            case Ease.InQuad:
                return Ease.OutQuad;
            case Ease.OutQuad:
                return Ease.InQuad;
            case Ease.InOutQuad:
                return Ease.InOutQuad;
            case Ease.InCubic:
                return Ease.OutCubic;
            case Ease.OutCubic:
                return Ease.InCubic;
            case Ease.InOutCubic:
                return Ease.InOutCubic;
            case Ease.InQuart:
                return Ease.OutQuart;
            case Ease.OutQuart:
                return Ease.InQuart;
            case Ease.InOutQuart:
                return Ease.InOutQuart;
            case Ease.InQuint:
                return Ease.OutQuint;
            case Ease.OutQuint:
                return Ease.InQuint;
            case Ease.InOutQuint:
                return Ease.InOutQuint;
            case Ease.InSine:
                return Ease.OutSine;
            case Ease.OutSine:
                return Ease.InSine;
            case Ease.InOutSine:
                return Ease.InOutSine;
            case Ease.InExpo:
                return Ease.OutExpo;
            case Ease.OutExpo:
                return Ease.InExpo;
            case Ease.InOutExpo:
                return Ease.InOutExpo;
            case Ease.InCirc:
                return Ease.OutCirc;
            case Ease.OutCirc:
                return Ease.InCirc;
            case Ease.InOutCirc:
                return Ease.InOutCirc;
            case Ease.InElastic:
                return Ease.OutElastic;
            case Ease.OutElastic:
                return Ease.InElastic;
            case Ease.InOutElastic:
                return Ease.InOutElastic;
            case Ease.InBack:
                return Ease.OutBack;
            case Ease.OutBack:
                return Ease.InBack;
            case Ease.InOutBack:
                return Ease.InOutBack;
            case Ease.InBounce:
                return Ease.OutBounce;
            case Ease.OutBounce:
                return Ease.InBounce;
            case Ease.InOutBounce:
                return Ease.InOutBounce;
            case Ease.Flash:
                return Ease.Flash;
            case Ease.InFlash:
                return Ease.OutFlash;
            case Ease.OutFlash:
                return Ease.InFlash;
            case Ease.InOutFlash:
                return Ease.InOutFlash;
            default:
                return Ease.Unset;
        }
    }

    [Button("Animate", enabledMode: EButtonEnableMode.Playmode)]
    public Tween Animate(bool reverse = false)
    {
        // Must run before the subclass builds the new tween: the subclass may snap the target to
        // its start values, and completing the old tween afterwards would overwrite them with its
        // end values.
        Cleanup();
        _tween = reverse ? InternalReverse() : InternalAnimate();
        if (_delay > 0)
        {
            _tween = _tween.SetDelay(_delay);
        }
        if (_ease.HasValue)
        {
            // With _ease set to InQuad, a reverse play with mirroring on uses OutQuad, while a
            // forward play always uses InQuad.
            _tween = _tween.SetEase(reverse && _reverseEaseOnReverse ? GetReversedEase(_ease.Value) : _ease.Value);
        }
        if (_useUnscaleTime)
        {
            _tween = _tween.SetUpdate(true);
        }
        if (_isRelative)
        {
            _tween = _tween.SetRelative();
        }
        if (_from)
        {
            // Only a Tweener supports From; a Sequence logs a warning and plays forwards
            // unchanged.
            if (_tween is Tweener tweener)
            {
                _tween = tweener.From();
            }
            else
            {
                UnityEngine.Debug.LogWarning(GameObjectUtils.GetFullPath(gameObject) + " - Can't call from on a sequence.");
            }
        }
        if (_loop)
        {
            // A LoopCount without a value passes -1, which DOTween treats as infinite looping.
            _tween.SetLoops(_loopInfo.LoopCount.HasValue ? _loopInfo.LoopCount.Value : -1, _loopInfo.LoopType);
        }
        return _tween;
    }
}
