/*
 * Asset that builds a rotation journal for each GameObject, passing the serialized _local flag so
 * records use local or world rotation.
 */
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "Rotation", menuName = "ScriptableObjects/TrackInfo/Rotation")]
    public class RotationTrackInfo : StateTrackInfo
    {
        [SerializeField]
        private bool _local;

        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<RotationStateRecord>(gameObject, _local);
        }
    }
}
