using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track the parent of a game object
    /// </summary>
    [CreateAssetMenu(fileName = "Parent", menuName = "ScriptableObjects/TrackInfo/Parentdd")]
    public class ParentTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Records the parent track id of the object. No additional parameters are passed.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<ParentStateRecord>(gameObject);
        }
    }
}
