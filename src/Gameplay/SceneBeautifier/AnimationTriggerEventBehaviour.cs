/*
 * Attached to an animator state, it forwards start, end, update and key-time events to the
 * `AnimationStateEventManager` on the animator's object or a parent. An enter counter makes start
 * fire only on the first entry and end only when exits bring the count back to zero. Key times are
 * converted to normalized time, offset by loop index, and queued in `_keyTimesToDo`. Each one
 * fires once, when the state's normalized time passes it. With `_loopTime` on, a wrap of the
 * fractional time queues the next loop's key times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationTriggerEventBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// True while enters outnumber exits.
    /// </summary>
    private bool IsAnimated => _animationStartCount > 0;
    private int _animationStartCount = 0;
    private float _lastLoopedNormalizedTime;
    private int _loopCount;

    [SerializeField] private string _animationKey;
    [SerializeField] private bool _loopTime;
    
    private AnimationStateEventManager _animationStateEventManager;

    [SerializeField] private KeyTime[] _keyTimes = new KeyTime[0];
    private List<KeyTimeToDo> _keyTimesToDo;

    private struct Times
    {
        public float NormalizedTime;
        public float RealTime;
    }

    /// <summary>
    /// Real time is normalized time times clip length; for example, 1.5 on a 2 s state gives 3 s.
    /// </summary>
    private Times GetTimes(AnimatorStateInfo stateInfo)
    {
        float normalizedTime = stateInfo.normalizedTime;
        float realTime = normalizedTime * stateInfo.length;
        return new Times() { NormalizedTime = normalizedTime, RealTime = realTime};
    }

    [Serializable]
    public struct KeyTime
    {
        public string Key;
        public float Time;
        public bool UseNormalized;
    }

    private struct KeyTimeToDo
    {
        public string Key;
        public float NormalizedTime;

        public KeyTimeToDo(string key, float normalizedTime)
        {
            this.Key = key;
            this.NormalizedTime = normalizedTime;
        }
    }

    private AnimationStateEventManager GetAnimationStateEventManager(Animator animator)
    {
        // Only a found manager is cached; while none is found, each call searches again.
        if (_animationStateEventManager != null)
            return _animationStateEventManager;
        AnimationStateEventManager animationStateEventManager = animator.GetComponent<AnimationStateEventManager>();
        if (animationStateEventManager == null)
            animationStateEventManager = animator.GetComponentInParent<AnimationStateEventManager>();
        _animationStateEventManager = animationStateEventManager;
        return animationStateEventManager;
    }

    private void AddKeyTimesToDo(int loopId, AnimatorStateInfo stateInfo)
    {
        foreach (var keyTime in _keyTimes)
        {
            // Seconds are converted to normalized time, then offset by loop; for example, 0.5 s on
            // a 2 s state gives 0.25, or 1.25 for loop 1.
            float normalizedTime = keyTime.UseNormalized
                ? keyTime.Time
                : keyTime.Time / stateInfo.length;
            normalizedTime += loopId;
            _keyTimesToDo.Add(new KeyTimeToDo(keyTime.Key, normalizedTime));
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Start fires only on the first entry; without a manager the method returns before
        // counting.
        if (!IsAnimated)
        {
            AnimationStateEventManager animationStateEventManager = GetAnimationStateEventManager(animator);
            if (!animationStateEventManager)
                return;
            animationStateEventManager.OnAnimationStart(_animationKey);
        }
        
        _animationStartCount++;
        // Each entry resets loop tracking and replaces the queue, dropping key times still
        // pending.
        _lastLoopedNormalizedTime = 0;
        _loopCount = 0;

        _keyTimesToDo = new List<KeyTimeToDo>();
        AddKeyTimesToDo(0, stateInfo);
    }

    private void TriggerOnAnimationKeyTimes(AnimatorStateInfo stateInfo, AnimationStateEventManager animationStateEventManager)
    {
        // The comparison is strict, so a key time waits until the time is past it. `ToList` lets
        // entries be removed from `_keyTimesToDo` during the loop.
        foreach (var keyTime in _keyTimesToDo.Where(k => GetTimes(stateInfo).NormalizedTime > k.NormalizedTime).ToList())
        {
            animationStateEventManager.OnAnimationKeyTime(_animationKey, keyTime.Key);
            _keyTimesToDo.Remove(keyTime);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _animationStartCount--;
        if (!IsAnimated)
        {
            AnimationStateEventManager animationStateEventManager = GetAnimationStateEventManager(animator);
            if (!animationStateEventManager)
                return;
            animationStateEventManager.OnAnimationEnd(_animationKey);
            // On the final exit, end fires before key times already passed at exit; later ones are
            // never fired.
            TriggerOnAnimationKeyTimes(stateInfo, animationStateEventManager);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AnimationStateEventManager animationStateEventManager = GetAnimationStateEventManager(animator);
        if (!animationStateEventManager)
            return;

        Times times = GetTimes(stateInfo);

        if (_loopTime)
        {
            // A wrap is detected when the fractional part drops; for example, 0.95 then 1.02 gives
            // 0.02, so `_loopCount` becomes 1 and loop-1 key times are queued.
            float currentLoopedNormalizedTime = times.NormalizedTime % 1f;
            if (_loopTime && _lastLoopedNormalizedTime > currentLoopedNormalizedTime)
            {
                _loopCount += 1;
                AddKeyTimesToDo(_loopCount, stateInfo);
            }
            _lastLoopedNormalizedTime = currentLoopedNormalizedTime;
        }
        animationStateEventManager.OnAnimationUpdate(_animationKey, times.NormalizedTime, times.RealTime);
        // Runs after the loop check, so key times queued on this frame can fire in the same
        // update.
        TriggerOnAnimationKeyTimes(stateInfo, animationStateEventManager);
    }
}
