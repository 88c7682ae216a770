/*
 * Plays groups of TweenEffectInfo animations on Unity lifecycle events (start, enable, disable) or
 * by name from _manuals. A group is either a single TweenEffectInfo or a GameObject whose child
 * infos all play together. DoAnimation completes whatever group ran before, starts a fresh
 * tracking list, and hooks an optional callback onto the tween with the largest duration plus
 * delay. PlayHideAnimation disables this component, which can play the disable group, reversed by
 * default, and then deactivate the GameObject. PlayEntryAnimation reactivates the object and
 * component to play the enable group.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;

public class TweenEffectsPlayer : MonoBehaviour, IGameObjectActivable
{
    /// <summary>
    /// Holds the tweens from the most recent DoAnimation; it is replaced by a new list on every
    /// call.
    /// </summary>
    private List<Tween> _onGoingTweens = new List<Tween>();
    /// <summary>
    /// Each animation field accepts either a TweenEffectInfo or a GameObject; any other type logs
    /// an error in GetEffectInfos and plays nothing.
    /// </summary>
    [SerializeField] private UnityEngine.Object _onStart;
    [SerializeField] private UnityEngine.Object _onEnable;
    [SerializeField] private UnityEngine.Object _onDisable;

    /// <summary>
    /// Named groups for DoAnimation(string); callers can check a key with HasAnimation first.
    /// </summary>
    [SerializeField] private SerializedDictionary<string, GameObject> _manuals;

    public bool AtLeastOneAnimationStarted => _onGoingTweens != null && _onGoingTweens.Any();

    [Header("Disable options (if disable specified)")]
    [SerializeField, Tooltip("Usefull if you want to use the same animation for enable and disabled but reversed.")] private bool _reverseDisableAnimation = true;
    [SerializeField] private bool _disableGameObjectAtTheEndOfDisable = true;

    [Header("debug")]
    [SerializeField] private bool _debugLog = false;
    private void DebugLog(string message)
    {
        if(!_debugLog)
        {
            return;
        }

        Debug.Log("[TweenEffectsPlayer] " + gameObject.name + " - " + message);
    }

    private void Start()
    {
        if (_onStart == null)
        {
            return;
        }
        DebugLog("Start animation");
        DoAnimation(_onStart);
    }

    private void OnDestroy()
    {
        foreach (var tween in _onGoingTweens)
        {
            if (tween.active)
            {
                DG.Tweening.TweenExtensions.Kill(tween);
            }
        }
    }

    private void OnEnable()
    {
        if (_onEnable == null)
        {
            return;
        }
        DebugLog("Enable animation");
        DoAnimation(_onEnable);
    }

    private void OnDisable()
    {
        if (_onDisable == null)
        {
            return;
        }

        // OnDisable also fires when this GameObject or a parent is deactivated, and tweens can't
        // run then. The disable group therefore plays only when this component is disabled while
        // its object stays active.
        if (!gameObject.activeInHierarchy)
        {
            UnityEngine.Debug.LogWarning("(" + GameObjectUtils.GetFullPath(gameObject) + ") Can't animate if gameobject isn't active. Just disable me if you want a disable animation"); 
            return;
        }
        DebugLog("Disable animation");
        DoAnimation(_onDisable, _reverseDisableAnimation, _disableGameObjectAtTheEndOfDisable ? DisableGameObjectAfterAnimation : null);
    }

    private void DisableGameObjectAfterAnimation()
    {
        // Re-enabling the component runs OnEnable, which completes the running disable group and
        // fires this callback while enabled is true, so the object is left active.
        if (enabled)
        {
            DebugLog("Don't disable gameobject cause we are enabled. Which means we canceled the onDisable animation.");
            return;
        }
        DebugLog("End of animation: disable gameobject");
        gameObject.SetActive(false);
    }

    private IEnumerable<TweenEffectInfo> GetEffectInfos(UnityEngine.Object animations)
    {
        if (animations is TweenEffectInfo)
        {
            return ((TweenEffectInfo)animations).Yield();
        }
        else if (animations is GameObject)
        {
            // GetComponentsInChildren includes the GameObject's own components, and by default
            // only active ones.
            return ((GameObject)animations).GetComponentsInChildren<TweenEffectInfo>();
        }
        else
        {
            Debug.LogError("Not handled");
            return Enumerable.Empty<TweenEffectInfo>();
        }
    }

    public bool IsAnimationOnGoing()
    {
        if (_onGoingTweens == null)
        {
            return false;
        }
        return _onGoingTweens.Any(t => t.IsActive());
    }

    public void CompleteOnGoingAnimationsIfAny()
    {
        if(_onGoingTweens != null)
        {
            foreach(var animation in _onGoingTweens)
            {
                animation.Complete();
            }
        }
    }

    private void DoAnimation(UnityEngine.Object animations, bool reverse = false, Action onComplete = null)
    {
        // Snapping the previous group to its final values fires its callbacks, so an interrupted
        // disable animation still reaches its end state.
        CompleteOnGoingAnimationsIfAny();

        _onGoingTweens = new List<Tween>();

        var infos = GetEffectInfos(animations).ToList();
        if (!infos.Any())
        {
            UnityEngine.Debug.LogWarning("No animation found on " + animations.name);
        }

        Tween longestTween = null;
        foreach (var info in infos)
        {
            var currentTween = info.Animate(reverse);
            _onGoingTweens.Add(currentTween);

            if (longestTween == null)
            {
                longestTween = currentTween;
            }
            else if (currentTween.Duration(false) + currentTween.Delay() > longestTween.Duration(false) + longestTween.Delay())
            {
                longestTween = currentTween;
            }
        }

        if (onComplete != null)
        {
            if (longestTween != null)
            {
                // Attached only to the longest tween, so the callback fires once, after the whole
                // group's nominal length.
                longestTween.OnComplete(() => onComplete());
            }
            else
            {
                // An empty group runs the callback at once, so a disable with no tweens still
                // deactivates the object.
                onComplete?.Invoke();
            }
        }
    }

    public void OnActivateByGameObjectsActiverWithGameObjectParentInactive()
    {
        DebugLog("Activate gameobject back.");
        // Reactivates only when this player is set to deactivate its own object at the end of a
        // disable.
        if (!gameObject.activeInHierarchy && _disableGameObjectAtTheEndOfDisable)
        {
            gameObject.SetActive(true);
        }
    }

    public bool HasAnimation(string name)
    {
        return _manuals.ContainsKey(name);
    }

    public void DoAnimation(string name, bool reverse = false, Action onComplete = null)
    {
        DoAnimation(_manuals[name], reverse, onComplete);
    }

    /// <summary>
    /// Activating the object and enabling the component triggers OnEnable and the enable group. If
    /// the component was already enabled and active, nothing replays.
    /// </summary>
    public void PlayEntryAnimation()
    {
        gameObject.SetActive(true);
        this.enabled = true;
    }

    public void PlayHideAnimation()
    {
        // Triggers OnDisable, which plays the disable group and may deactivate the object once it
        // ends.
        this.enabled = false;
    }
}
