/*
 * ScriptableObject asset that gives each tracked object a journal of PositionStaysAtStateRecord,
 * created with the object alone and no extra parameters.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track the PositionStaysAt component
    /// </summary>
    [CreateAssetMenu(fileName = "PositionStaysAt", menuName = "ScriptableObjects/TrackInfo/PositionStaysAt")]
    public class PositionStaysAtTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<PositionStaysAtStateRecord>(gameObject);
        }
    }
}
