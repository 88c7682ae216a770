using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of the positions of a LineRenderer
    /// </summary>
    [CreateAssetMenu(fileName = "LineRendererPositions", menuName = "ScriptableObjects/TrackInfo/LineRendererPositions")]
    public class LineRendererPositionsTrackInfo : StateTrackInfo
    {
        /// <summary>
        /// Records every point of the object's LineRenderer. No additional parameters are passed.
        /// </summary>
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<LineRendererPositionsStateRecord>(gameObject);
        }
    }
}
