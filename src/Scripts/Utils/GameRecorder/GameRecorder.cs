/*
 * Keeps a rolling window of recorded states for tracked GameObjects so the last few seconds can be
 * cloned into a GameRecord for replay. StartRecord builds one recorder for each initial object
 * and, from then on, listens for objects spawned through GameObjectFactory and for parent changes
 * through ParentSetter. LateUpdate records all recorders at a fixed rate and trims data older than
 * the window twice a second. GetClonedCurrentRecord trims to the window and hands out a copy.
 * PauseRecord only stops recording; calling StartRecord again resumes without rebuilding anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    public class GameRecorder : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the rolling window; older states are dropped on cleanup.
        /// </summary>
        public float SecondsToKeep { get => _secondsToKeep; }

        private GameObjectRecorders _gameObjectRecorders;

        [SerializeField]
        private List<GameObject> _initialGameObjects;


        [SerializeField]
        private bool RecordAtAwake;

        private GameObject _initialGameObjectsParent;

        public GameObject InitialGameObjectsParent => _initialGameObjectsParent;

        [SerializeField] float _secondsToKeep = 5; // Keep 5 seconds of data

        [SerializeField] float _recordPerSeconds = 10; // Record 10 times per seconds
        /// <summary>
        /// Accumulates frame time until one recording interval has passed.
        /// </summary>
        float _timeSinceLastRecord;
        float _timeSinceLastAllRecordersCleanup;

        bool _started;
        float _startTime;
        /// <summary>
        /// Maps track ids to recorders, including children filled in by FillRecordersMapping. It
        /// stays null until the first StartRecord, and that null is what tells StartRecord whether
        /// this is a first start or a resume.
        /// </summary>
        Dictionary<int, GameObjectRecorder> _recordersById;
        private void Awake()
        {
            _gameObjectRecorders = new GameObjectRecorders();
            _timeSinceLastRecord = 0;
            _timeSinceLastAllRecordersCleanup = 0;
            _started = false;
            if (RecordAtAwake)
                StartRecord();
        }

        private void OnDestroy()
        {
            // Unsubscribe from the static events so they no longer reach this destroyed component.
            GameObjectFactory.OnInstantiated -= OnGameObjectInstanciated;
            ParentSetter.OnParentChanged -= OnParentChanged;

            _gameObjectRecorders?.Dispose();
        }

        public void AddInitialGameObject(GameObject gameObject)
        {
            if (_started)
                throw new NotImplementedException("Record already started. Not handled");

            _initialGameObjects.Add(gameObject);
        }
        public void StartRecord()
        {
            GameRecorderLogger.Info("Starting record...");
            // A map already exists, so setup has run once before; only resume.
            if (_recordersById != null)
            {
                _started = true;
                return;
            }
            _initialGameObjectsParent = GameObjectFactory.Instantiate("GameRecorder: Initial Gameobjects");
            // The clones are kept inactive under this parent, so they exist only as source copies
            // and do not take part in the running game.
            _initialGameObjectsParent.SetActive(false);

            GameRecorderLogger.Info($"{_initialGameObjects.Count} initial objects to track.");
            foreach (var go in _initialGameObjects)
            {
                GameRecorderLogger.Verbose($"Cloning initial gameobject:  {go.name}...");
                var clonedGameObject = GameObjectFactory.Instantiate(go, go.transform.position, go.transform.rotation, _initialGameObjectsParent.transform);

                GameRecorderLogger.Verbose($"Cleaning initial gameobject: {go.name}...");
                GameObjectComponentCleaner.RemoveUnecessaryComponentForReplay(clonedGameObject);

                GameRecorderLogger.Verbose($"Start recording initial gameobject: {go.name}...");
                var recorder = new GameObjectRecorder(go, clonedGameObject);
                // Initial objects are updated every frame, just like objects spawned later.
                _gameObjectRecorders.AddRecorder(recorder, true);
            }

            _recordersById = new Dictionary<int, GameObjectRecorder>();
            _gameObjectRecorders.FillRecordersMapping(_recordersById);

            _started = true;
            _startTime = Time.time;

            // Subscribed only here, after the id map exists, because both handlers read
            // _recordersById.
            GameObjectFactory.OnInstantiated += OnGameObjectInstanciated;
            ParentSetter.OnParentChanged += OnParentChanged;
        }

        public void PauseRecord()
        {
            GameRecorderLogger.Info("Pausing record...");

            _started = false;
        }

        private void OnGameObjectInstanciated(object sender, GameObjectFactory.GameObjectInstantiatedEventArg e)
        {
            if (!_started)
                return;

            // Checks the recorder's own GameObject, not the spawned one: while the recorder is
            // inactive, spawned objects are not recorded at all.
            if (!gameObject.activeInHierarchy)
            {
                // I think we could actually just copy inactive object.
                GameRecorderLogger.Warning("Stop the recorder before setting it to inactive. For the moment I handle it by not recording if inactive. But we could want to record in that case.");
                return;
            }

            var go = e.InstantiatedObject;
            // Only objects carrying a TrackMyStates component get a recorder.
            if (!go.TryGetComponent<TrackMyStates>(out var _))
            {
                GameRecorderLogger.Log($"Ignore {go.name}. No TrakckMyStates on it.", Logger.Level.Info);
                return;
            }

            GameRecorderLogger.Log($"Record new object: {go.name} ({go.GetInstanceID()})", Logger.Level.Verbose);
            var recorder = new GameObjectRecorder(go, e.Original);
            _gameObjectRecorders.AddRecorder(recorder, toUpdateEveryFrame: true);
            recorder.FillRecordersMapping(_recordersById);

        }

        private void OnParentChanged(object sender, ParentSetter.ChangeParentEventArgs e)
        {
            var trackMyStates = e.Target.GetComponent<TrackMyStates>();
            if (!trackMyStates)
                return; // Not tracked

            // ParentTrackId holds the tracked parent as it was before this change; -1 means there
            // was none, so there is nothing to move.
            int id = trackMyStates.GetTrackId();
            if (trackMyStates.ParentTrackId == -1)
            {
                GameRecorderLogger.Info($"No parent was set for ({trackMyStates.gameObject.name} ({id}). So we don't change it.");
                return;
            }

            if (!_recordersById.ContainsKey(id))
            {
                GameRecorderLogger.Info($"{id} is not tracked here.");
                return;
            }

            var target = _recordersById[id];

            var parentId = trackMyStates.ParentTrackId;
            var parent = _recordersById[parentId];

            // Finds the ParentTracker on the new parent, or else on its nearest ancestor. Its id
            // becomes the target's parent id, and the target moves from the previous parent's
            // per-frame child list to the new one.
            var oldParentTracker = e.NewParent.GetComponent<ParentTracker>();
            if (oldParentTracker == null)
                oldParentTracker = e.NewParent.gameObject.GetComponentInParent<ParentTracker>();

            int oldParentId = oldParentTracker.GetTrackId();
            var oldParent = _recordersById[oldParentId];

            trackMyStates.SetParentTrackId(oldParentId);

            parent.RemoveChildToUpdate(target);
            oldParent.AddChildToUpdate(target);
        }

        #region Record
        float GetCurrentTime()
        {
            return Time.time;
        }

        float GetTimeLimit()
        {
            // Start of the kept window, clamped at zero. Example: at time 12 with 5 seconds kept,
            // the limit is 7; at time 3 it is 0.
            return Math.Max(GetCurrentTime() - _secondsToKeep, 0);

        }

        void DoAllRecordersCleanup()
        {
            _gameObjectRecorders.CleanUpAllRecorders(GetTimeLimit());
        }

        void UpdateAllRecordersCleanup()
        {
            _timeSinceLastAllRecordersCleanup += Time.deltaTime;
            // Cleanup runs at most every half second instead of every frame.
            if (_timeSinceLastAllRecordersCleanup >= 0.5f)
            {
                _timeSinceLastAllRecordersCleanup = 0;
                DoAllRecordersCleanup();

                // Clean Ids
                var ids = _recordersById.Keys.CloneCollection();
                foreach (var id in ids)
                {
                    if (_recordersById[id].IsDestroyedAndUnderTimeLimit(GetTimeLimit()))
                        _recordersById.Remove(id);
                }
            }
        }
        private void LateUpdate()
        {
            if (!_started)
                return;

            if (!gameObject.activeInHierarchy)
                return;
            UpdateAllRecordersCleanup();

            _timeSinceLastRecord += Time.deltaTime;

            // At 10 records per second the interval is 0.1 s. The counter is reset to 0 rather
            // than reduced, so any overshoot beyond the interval is dropped.
            if (_timeSinceLastRecord < 1 / _recordPerSeconds)
                return;
            _timeSinceLastRecord = 0;

            // We passed enought time to record
            var currentTime = GetCurrentTime();
            var timeLimit = GetTimeLimit();
            _gameObjectRecorders.RecordState(currentTime, timeLimit);
        }

        public GameRecord GetClonedCurrentRecord()
        {
            // Clamped to the start of recording as well. Example: started at 2, now 4, 5 seconds
            // kept gives 2, not -1. The record's StartTime and EndTime are what the player uses to
            // compute its playback length.
            var limitTime = Math.Max(_startTime, Time.time - _secondsToKeep);
            _gameObjectRecorders.CleanUpAllRecorders(limitTime);
            return new GameRecord
            {
                GameObjectRecorders = _gameObjectRecorders.CloneToPlayLater(),
                StartTime = limitTime,
                EndTime = Time.time
            };
        }

        public string ToDebugString()
        {
            return $"Started at {_startTime} s\r\nCurrent time: {GetCurrentTime()} s\r\nLimit time: {GetTimeLimit()} s" + Environment.NewLine + _gameObjectRecorders.ToDebugString();
        }
        #endregion
    }
}
