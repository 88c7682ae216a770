/*
 * A track that records whether a GameObject is active and, on replay, sets it active or inactive
 * to match.
 */
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "Active", menuName = "ScriptableObjects/TrackInfo/Active")]
    public class ActiveTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<ActiveStateRecord>(gameObject);
        }
    }
    class ActiveStateRecord : StateRecord
    {
        private bool _isActive;
        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            gameObject.SetActive(_isActive);
            GameRecorderLogger.Log($"Set {gameObject.name} to active:{_isActive}", Logger.Level.VeryVerbose);
        }

        /// <summary>
        /// Equality lets StateJournal.RecordState skip a state identical to the previous one, so
        /// only changes in the active flag are queued.
        /// </summary>
        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            var record = (ActiveStateRecord)(object)stateRecord;
            return record._isActive == _isActive;
        }

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // Reads the hierarchy-wide flag, while ApplyTo sets the object's own flag. An object
            // disabled only through its parent is therefore replayed as itself inactive.
            _isActive = gameObject.activeInHierarchy;
        }

        public override string InternalToDebugString()
        {
            return $"active: {_isActive}";
        }
    }
}
