/*
 * Records the track id of an object's parent, read from TrackMyStates, and on playback moves the
 * object under the recorder that holds that id. The move updates the stored parent id, the
 * transform parent, and the child lists of the old and new parent recorders. Those recorders are
 * held by the GameRecordPlayer found above the object.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of adding a child on a parent
    /// </summary>
    [RecordOnlyIfActive]
    internal class ParentStateRecord : StateRecord
    {
        private int _parentId;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            _parentId = gameObject.GetComponent<TrackMyStates>().ParentTrackId;
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            TrackMyStates trackMyStates = gameObject.GetComponent<TrackMyStates>();

            //Check if the parent didn't change already
            if(trackMyStates.ParentTrackId == _parentId)
            {
                // Early return, no change and association already set
                return;
            }

            // The player is looked up before SetParent, while the object still sits in its current
            // hierarchy.
            GameRecordPlayer player = gameObject.GetComponentInParent<GameRecordPlayer>();
            // The current parent's recorder is fetched before SetParentTrackId, because that call
            // overwrites the id used to find it.
            GameObjectRecorder currentRecorder = player.GetRecorderWithTrackId(trackMyStates.ParentTrackId);
            GameObjectRecorder parentRecorder = player.GetRecorderWithTrackId(_parentId);

            if(parentRecorder == null)
            {
                GameRecorderLogger.Error($"Parent with {_parentId} doesn't exist");
                return;
            }

            // The id is updated along with the transform, so replaying the same record again takes
            // the early return.
            trackMyStates.SetParentTrackId(_parentId);
            gameObject.transform.SetParent(parentRecorder.GameObject.transform);

            var thisRecorder = player.GetRecorderWithTrackId(trackMyStates.GetTrackId());
            // This object's recorder moves from the old parent's playing children to the new
            // parent's.
            currentRecorder.RemoveChildToPlay(thisRecorder);
            parentRecorder.AddChildToPlay(thisRecorder);
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            ParentStateRecord other = (ParentStateRecord)stateRecord;
            return _parentId == other._parentId;
        }

        public override string InternalToDebugString()
        {
            return string.Format("ParentId: {0}", _parentId);
        }
    }
}
