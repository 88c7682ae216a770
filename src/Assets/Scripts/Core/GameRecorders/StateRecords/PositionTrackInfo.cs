/*
 * Asset that builds a position journal for each GameObject, passing the serialized _local flag so
 * records use local or world position.
 */
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "Position", menuName = "ScriptableObjects/TrackInfo/Position")]
    public class PositionTrackInfo : StateTrackInfo
    {
        [SerializeField]
        private bool _local;

        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<PositionStateRecord>(gameObject, _local);
        }
    }
}
