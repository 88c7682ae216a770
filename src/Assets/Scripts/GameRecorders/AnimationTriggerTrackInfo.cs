/*
 * Builds journals of AnimationTriggerStateRecord by listening to
 * AnimatorWrapper.OnSetTriggerParameter. Each event records the current Time.time and the trigger
 * name. A dispose callback removes the same handler instance, so the subscription ends with the
 * journal.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the Animation's Triggers setTrigger call
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationTrigger", menuName = "ScriptableObjects/TrackInfo/AnimationTrigger")]
    public class AnimationTriggerTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<AnimationTriggerStateRecord> animationParameterStateJournal = new StateJournal<AnimationTriggerStateRecord>(gameObject);

            AnimatorWrapper animator = gameObject.GetComponent<AnimatorWrapper>();
            // Without the wrapper, the journal is still returned but never receives triggers.
            if(animator == null)
            {
                GameRecorderLogger.Error($"({nameof(AnimationTriggerTrackInfo)}) No animator wrapper on {gameObject}");
                return animationParameterStateJournal;
            }

            // Kept in a local so the dispose callback can unsubscribe this exact delegate; a new
            // lambda written there would not match it.
            EventHandler<string> onSetTrigger = (_, str) =>
            {
                animationParameterStateJournal.RecordTrigger(Time.time, str);
            };
            animator.OnSetTriggerParameter += onSetTrigger;
            animationParameterStateJournal.AddDisposeMethod(go =>
            {
                // TryGetComponent skips the removal if the wrapper is gone by the time of
                // disposal.
                if(go.TryGetComponent<AnimatorWrapper>(out var animatorWrapper))
                {
                    animatorWrapper.OnSetTriggerParameter -= onSetTrigger;
                }
            });

            return animationParameterStateJournal;
        }
    }
}
