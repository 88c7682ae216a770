using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the current state of an Animation
    /// </summary>
    [CreateAssetMenu(fileName = "AnimationState", menuName = "ScriptableObjects/TrackInfo/AnimationState")]
    public class AnimationStateTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Records the current state of every animator layer. No additional parameters are passed.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<AnimationStateStateRecord>(gameObject);
        }
    }
}
