using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the Begin and End colors of a LineRenderer
    /// </summary>
    [CreateAssetMenu(fileName = "LineRendererColors", menuName = "ScriptableObjects/TrackInfo/LineRendererColors")]
    public class LineRendererColorTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Records the start and end colors of the object's LineRenderer. No additional parameters
        /// are passed.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<LineRendererColorStateRecord>(gameObject);
        }
    }
}
