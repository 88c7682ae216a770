using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Put on a GameObject to have its states recorded by the <see cref="GameRecorder"/>.<br />
    /// The states recorded are given by the <see cref="StateTrackInfoCollection"/>.
    /// </summary>
    public class TrackMyStates : MonoBehaviour
    {
        [SerializeField, Tooltip("What to record on this object.")]
        private List<StateTrackInfoCollection> _stateTrackInfos = new List<StateTrackInfoCollection>();

        [SerializeField, Tooltip("Track this object even if it is inactive when its parent looks for the children to track.")]
        private bool _trackIfInactiveAtAwake;

        [SerializeField, Tooltip("Number of records to update this object. -1 to always update it.")]
        private int _frameTrackCount = -1;

        private bool _hasTrackId;
        private int _trackId;

        private int _parentTrackId = -1;

        public IEnumerable<StateTrackInfoCollection> StateTrackInfos => _stateTrackInfos;

        public bool TrackIfInactiveAtAwake => _trackIfInactiveAtAwake;

        public int FrameTrackCount { get => _frameTrackCount; set => _frameTrackCount = value; }

        public bool DontWantToBeUpdatedAnymore => _frameTrackCount == 0;

        /// <summary>
        /// Track id of the parent tracker. -1 if none.
        /// </summary>
        public int ParentTrackId => _parentTrackId;

        private void Awake()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            GetTrackId();
        }

        /// <summary>
        /// The id is the instance id of the GameObject, unless one was set (replay of a record).
        /// </summary>
        public int GetTrackId()
        {
            if (!_hasTrackId)
            {
                _trackId = gameObject.GetInstanceID();
                _hasTrackId = true;
            }
            return _trackId;
        }

        internal virtual void SetTrackId(int trackId)
        {
            _trackId = trackId;
            _hasTrackId = true;
        }

        public void SetParentTrackId(int parentTrackId)
        {
            _parentTrackId = parentTrackId;
        }
    }
}
