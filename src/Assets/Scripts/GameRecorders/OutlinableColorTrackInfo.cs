using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track the outline color of an Outlinable component
    /// </summary>
    [CreateAssetMenu(fileName = "OutlinableColor", menuName = "ScriptableObjects/TrackInfo/OutlinableColor")]
    public class OutlinableColorTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Records the outline color of the object's Outlinable. No additional parameters are
        /// passed.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<OutlinableColorStateRecord>(gameObject);
        }
    }
}
