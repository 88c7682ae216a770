/*
 * Records the state of one GameObject, and optionally of its tracked children, over time, and
 * later replays that record onto another object. The constructor builds a list of state journals,
 * takes a first sample, and, when the object carries a ParentTracker, builds a child recorder for
 * each tracked child. Each recorded frame calls RecordState, which samples the journals still
 * being updated. Before playback, CloneToPlayLater makes a copy with its own journals, and
 * SetGameObject binds that copy and its children to the replay objects. ApplyInitialState and
 * DequeueAndApplyAllRecordUntilTimeReach then push the stored states onto those objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Unity.Profiling;

namespace GameRecorders
{
    public class GameObjectRecorder : IDisposable
    {
        private static readonly ProfilerMarker _profileCleanUpStates = new("GameObjectRecorder.CleanUpStates");
        private static ProfilerMarkerDictionary _profileMarkerRecordDictionary = new("GameObjectRecorder.Record");
        private static ProfilerMarkerDictionary _profileMarkerRecordStateDictionary = new("GameObjectRecorder.RecordState");

        private int _trackId;

        private string _name;
        private float _creationTime;
        /// <summary>
        /// Holds -1 while the object is alive. RecordState sets it to a real time once the object
        /// is found destroyed, and IsDestroyed checks it against zero.
        /// </summary>
        private float _destructionTime;
        private GameObject _original;
        private Vector3 _initialPosition;
        private Quaternion _initialRotation;

        private GameObject _gameObject;

        /// <summary>
        /// Holds -1 for a root recorder. The private child constructor sets it to the child's
        /// position in its parent's GetChildrenToTrack list, and SetGameObject later uses it with
        /// GetChildrenAt.
        /// </summary>
        private int _originalParentChildIndex;

        // thoses two lists keep the informations of each components to be tracked
        private List<IStateJournal> _stateJournals;
        /// <summary>
        /// Holds the journals still sampled on each frame. Journals dropped from it stay in
        /// _stateJournals, so playback still uses them.
        /// </summary>
        private List<IStateJournal> _stateJournalsToUpdate; // not used in the IEnumerator of RecordState, so it can be modified without issue, and never call old components

        // references to track states
        private TrackMyStates _trackMyStates;
        /// <summary>
        /// Stays null unless the recorded object's TrackMyStates is a ParentTracker. The child add
        /// and remove methods below rely on it being set.
        /// </summary>
        private GameObjectRecorders _childrenRecorders;

        public int TrackId => _trackId;

        public string Name => _name;

        public float CreationTime => _creationTime;

        public float DestructionTime => _destructionTime;
        public bool IsDestroyed => _destructionTime >= 0;

        public GameObject Original => _original;

        public Vector3 InitialPosition => _initialPosition;

        public Quaternion InitialRotation => _initialRotation;

        public GameObject GameObject => _gameObject;

        public int OriginalParentChildIndex => _originalParentChildIndex;
        public bool HasParent => _originalParentChildIndex >= 0;

        private GameObjectRecorder() { }

        public GameObjectRecorder(GameObject gameObject, GameObject original)
        {
            _name = gameObject.name;
            _creationTime = Time.time;
            _destructionTime = -1;
            _gameObject = gameObject;
            _original = original;
            _initialPosition = gameObject.transform.position;
            _initialRotation = gameObject.transform.rotation;
            _originalParentChildIndex = -1;
            _trackMyStates = gameObject.GetComponent<TrackMyStates>();
            // Uses the tracker's own id when the object has a TrackMyStates, and the Unity
            // instance id otherwise.
            _trackId = _trackMyStates?.GetTrackId() ?? gameObject.GetInstanceID();
            _stateJournals = new();
            _stateJournalsToUpdate = new();
            if (_trackMyStates != null)
            {
                foreach (StateTrackInfoCollection infoCollection in _trackMyStates.StateTrackInfos)
                {
                    // Skips a null collection and a null journal with a warning, so one bad entry
                    // doesn't stop tracking of the rest.
                    if (infoCollection == null)
                    {
                        GameRecorderLogger.Warning($"Null collection for {ToIdentifierString()}");
                        continue;
                    }
                    foreach (StateTrackInfo info in infoCollection.GetStateTrackInfos())
                    {
                        IStateJournal journal = info.GetNewStateJournal(gameObject);
                        if (journal == null)
                        {
                            GameRecorderLogger.Warning($"No journal made for {ToIdentifierString()} - {info.GetType()}");
                        }
                        else
                        {
                            _stateJournals.Add(journal);
                        }
                    }
                }
            }
            else
            {
                // An object without TrackMyStates gets just three journals: active state, position
                // and rotation.
                _stateJournals.Add(new StateJournal<ActiveStateRecord>(_gameObject));
                _stateJournals.Add(new StateJournal<PositionStateRecord>(_gameObject));
                _stateJournals.Add(new StateJournal<RotationStateRecord>(_gameObject));
            }

            foreach (IStateJournal journal in _stateJournals)
            {
                GameRecorderLogger.Log("Will track " + journal.GetGenericArgumentName(), Logger.Level.Verbose);
                _stateJournalsToUpdate.Add(journal);
            }

            // Takes the first sample at creation time, so every journal starts with the state the
            // object had when it was first seen.
            foreach (IStateJournal j in GetAllStateJournals())
            {
                j.RecordState(Time.time, false);
            }

            if (_trackMyStates is ParentTracker parentTracker)
            {
                _childrenRecorders = new();
                if (parentTracker.ComputeWhenRecord)
                {
                    parentTracker.UpdateChildren(false);
                }
                // Turns the children into an array first, so the index i below matches the
                // position GetChildrenAt is asked for later in SetGameObject. A null entry or the
                // parent itself is skipped without shifting the later indices.
                TrackMyStates[] children = parentTracker.GetChildrenToTrack().ToArray();
                GameRecorderLogger.Log($"Found {children.Count()} children to track.", Logger.Level.Verbose);
                for (int i = 0; i < children.Length; i++)
                {
                    TrackMyStates tms = children[i];
                    if (tms == null)
                    {
                        GameRecorderLogger.Error($"({ToIdentifierString()}): Object at index: {i} is null");
                        continue;
                    }
                    else if (tms.gameObject == gameObject)
                    {
                        continue;
                    }

                    GameRecorderLogger.Log($"Will track: {tms.gameObject.name}. (index: {i})", Logger.Level.VeryVerbose);

                    GameObjectRecorder recorder = new(tms.gameObject, i);
                    // Child recorders are added with every-frame updating turned on, so the
                    // children are sampled through the parent's RecordState.
                    _childrenRecorders.AddRecorder(recorder, true);
                }
            }
            else
            {
                _childrenRecorders = null;
            }
        }

        public void Dispose()
        {
            // Returns at once when Unity reports the tracked object as destroyed. Journals and
            // children are disposed only while the object still exists.
            if (!_gameObject)
            {
                return;
            }
            foreach (IStateJournal journal in GetAllStateJournals())
            {
                journal.Dispose();
            }

            _childrenRecorders?.Dispose();
        }

        /// <summary>
        /// Record of a child
        /// </summary>
        private GameObjectRecorder(GameObject gameObject, int childIndex) : this(gameObject, null)
        {
            _originalParentChildIndex = childIndex;
        }

        public GameObjectRecorder CloneToPlayLater()
        {
            // Uses the empty constructor, so no journal is built and no sample is taken. Every
            // field is copied by hand instead.
            GameObjectRecorder clone = new();

            clone._trackId = _trackId;
            clone._name = Name;
            clone._creationTime = _creationTime;
            clone._destructionTime = _destructionTime;
            clone._gameObject = _gameObject;
            clone._original = _original;
            clone._initialPosition = _initialPosition;
            clone._initialRotation = _initialRotation;
            clone._originalParentChildIndex = _originalParentChildIndex;
            clone._trackMyStates = _trackMyStates;

            // to recreate to play separatly
            clone._stateJournals = new();
            foreach (IStateJournal journal in _stateJournals)
            {
                clone._stateJournals.Add(journal.Clone());
            }

            if(_childrenRecorders != null)
            {
                clone._childrenRecorders = _childrenRecorders.CloneToPlayLater();
            }

            return clone;
        }

        /// <summary>
        /// Rebinds this recorder to a replay object and writes its track id into that object's
        /// TrackMyStates, so the ids match the recording. A name mismatch is only logged.
        /// </summary>
        public void SetGameObject(GameObject gameObject)
        {
            if(gameObject.name != Name)
            {
                GameRecorderLogger.Info($"Given gameObject don't have the same name as the one taken originally. You could change it in the meantime OR something is wrong. (this id: {ToIdentifierString()}, given gameobject name: {gameObject.name})");
            }

            _gameObject = gameObject;
            if (gameObject.TryGetComponent<TrackMyStates>(out TrackMyStates tms))
            {
                tms.SetTrackId(_trackId);
            }
            if(_childrenRecorders != null)
            {
                ParentTracker parentTracker = gameObject.GetComponent<ParentTracker>();
                // If a recorder that has children is bound to an object without a ParentTracker,
                // it logs an error and returns, so none of its children get bound.
                if(!parentTracker)
                {
                    GameRecorderLogger.Error($"Recorder record children but the given gameobject don't have a parent tracker ? Something wrong happens, you should have a parent tracker if you have children. (this id: {ToIdentifierString()}, given gameobject name: {gameObject.name})");
                    return;
                }

                parentTracker.UpdateChildren(false);

                foreach (GameObjectRecorder gom in _childrenRecorders.GetAllRecorders())
                {
                    GameRecorderLogger.VeryVerbose($"({ToIdentifierString()}): Try to get child: {gom.ToIdentifierString()}. Should be at index {gom._originalParentChildIndex}.");
                    TrackMyStates children = parentTracker.GetChildrenAt(gom._originalParentChildIndex);
                    GameRecorderLogger.VeryVerbose($"Got child: {children.gameObject.name}. (wanted: {gom.ToIdentifierString()})");
                    // Calls itself on each child, so the whole stored hierarchy is bound, level by
                    // level, to the replay hierarchy.
                    gom.SetGameObject(children.gameObject);
                }
            }
        }

        private IEnumerable<IStateJournal> GetAllStateJournals()
        {
            return _stateJournals;
        }

        private IEnumerable<IStateJournal> GetStatesToUpdate()
        {
            // While the object is inactive, only the active-state journal is sampled, and only if
            // it is still in the update list. Turning the object back on is still caught, and
            // other states are not sampled while it is hidden.
            if (!_gameObject.activeInHierarchy)
            {
                IStateJournal active = _stateJournalsToUpdate.FirstOrDefault(j => j is StateJournal<ActiveStateRecord>);
                if(active != null)
                {
                    return active.Yield();
                }

                return Enumerable.Empty<IStateJournal>();
            }

            return _stateJournalsToUpdate;
        }

        public bool IsDestroyedAndUnderTimeLimit(float time)
        {
            // Example: an object destroyed at 12 gives true for time 15, and false for time 10 or
            // while still alive.
            return IsDestroyed && _destructionTime < time;
        }

        public void RecordState(float currentTime, float limitTime)
        {
            // A tracked object that Unity reports as gone gets its destruction time set here. It
            // is overwritten only if none is set yet or if currentTime is earlier, and nothing is
            // sampled.
            if (!_gameObject)
            {
                // the object was destroyed since last record state -> new destruction
                if (!IsDestroyed || currentTime < _destructionTime)
                {
                    GameRecorderLogger.Log($"{ToIdentifierString()} died at {currentTime} seconds.", Logger.Level.Verbose);
                    _destructionTime = currentTime;
                }
                return;
            }

            if (_trackMyStates)
            {
                _trackMyStates.FrameTrackCount--;
            }

            foreach (IStateJournal j in GetStatesToUpdate())
            {
                j.RecordState(currentTime, false);
            }
            // Drops the journals that asked to stop, after sampling them, so each journal's final
            // state is still recorded.
            _stateJournalsToUpdate.RemoveAll(j => j.WantToStopUpdate);

            // Children are sampled only while this object is active in the hierarchy.
            if (_gameObject.activeInHierarchy && _childrenRecorders != null)
            {
                _childrenRecorders.RecordState(currentTime, limitTime);
            }
        }
        public void SetDestroyDeathTimeFromNow(float minimalPossibleCreationTime)
        {
            if (IsDestroyed)
            {
                // Gives the delay until destruction, counted from the later of the creation time
                // and the given minimum. Example: created at 3, destroyed at 10, minimum 5 gives a
                // 5 second delay; created at 7 instead gives 3 seconds.
                float time = DestructionTime - Math.Max(CreationTime, minimalPossibleCreationTime);
                GameRecorderLogger.Log($"{ToIdentifierString()} to die in {time} seconds.", Logger.Level.Verbose);
                GameObjectFactory.Destroy(_gameObject, time, false);
            }

            // Recurses into the children whether or not this object itself is destroyed.
            if (_childrenRecorders != null)
            {
                _childrenRecorders.SetDestroyDeathTimeFromNow(minimalPossibleCreationTime);
            }
        }

        public void ApplyInitialState(float time)
        {
            // Uses every journal, including those dropped from the update list, because their
            // recorded states still have to be replayed.
            foreach (IStateJournal j in GetAllStateJournals())
            {
                j.ApplyInitialStateTo(_gameObject, time);
            }

            if (_childrenRecorders != null)
            {
                _childrenRecorders.ApplyInitialState(time);
            }
        }

        public void DequeueAndApplyAllRecordUntilTimeReach(float time)
        {
            foreach (IStateJournal j in GetAllStateJournals())
            {
                j.DequeueAndApplyAllRecordUntilTimeReachToGameObject(_gameObject, time);
            }

            // Like sampling, playback reaches the children only while this object is active in the
            // hierarchy.
            if (_gameObject.activeInHierarchy && _childrenRecorders != null)
            {
                _childrenRecorders.DequeueAndApplyAllRecordUntilTimeReach(time);
            }
        }

        public void RemoveStatesBefore(float time)
        {
            // Does nothing once the tracked object is gone, so a destroyed object's states are
            // kept until the whole recorder is cleaned up.
            if (!_gameObject)
            {
                return;
            }

            using (_profileCleanUpStates.Auto())
            {
                foreach (IStateJournal j in GetAllStateJournals())
                {
                    j.RemoveStatesBefore(time);
                }

                if (_gameObject.activeInHierarchy && _childrenRecorders != null)
                {
                    _childrenRecorders.RemoveStatesBefore(time);
                }
            }
        }

        public int GetStatesCount()
        {
            // Counts only this object's own journals and leaves out the child recorders.
            return GetAllStateJournals().Sum(j => j.Count());
        }

        public string ToDebugString()
        {
            string str = "GameObject: {0} (TrackId:{1}) (ParentId:{2})\r\nCreation time: {3}\r\nDeath time: {4}\r\nOriginal: {5}\r\nIntialPos: {6}\r\nInitialRotation: {7}";
            string result = string.Format(str, _name, TrackId, _trackMyStates?.ParentTrackId.ToString() ?? "NONE",
                _creationTime, _destructionTime, _original, _initialPosition, _initialRotation);
            foreach (IStateJournal journal in GetAllStateJournals())
            {
                string journalString = journal.ToDebugString();
                result += Environment.NewLine + journal.GetGenericArgumentName();
                if (!string.IsNullOrWhiteSpace(journalString))
                {
                    result += Environment.NewLine + journalString;
                }
            }

            if(_childrenRecorders != null)
            {
                result += Environment.NewLine + _childrenRecorders.ToDebugString();
            }

            return result;
        }

        public string ToIdentifierString()
        {
            return $"{Name} ({TrackId})";
        }

        public bool DontWantToBeUpdatedAnymore(float time)
        {
            // A live TrackMyStates decides alone. Unity's bool check is false for a destroyed
            // component, so in that case the decision falls through to the destruction test.
            if (_trackMyStates)
            {
                return _trackMyStates.DontWantToBeUpdatedAnymore;
            }
            if (IsDestroyedAndUnderTimeLimit(time))
            {
                return true;
            }

            return false;
        }

        internal void FillRecordersMapping(Dictionary<int, GameObjectRecorder> recorders)
        {
            // A duplicate track id throws instead of overwriting. Child recorders are added after
            // their parent, depth first.
            if (recorders.ContainsKey(TrackId))
            {
                throw new ArgumentException($"({ToIdentifierString()}): Key already registred on the mapping ({TrackId}).");
            }
            recorders.Add(TrackId, this);

            if(_childrenRecorders != null)
            {
                _childrenRecorders.FillRecordersMapping(recorders);
            }
        }

        /// <summary>
        /// These four methods work only on a recorder whose object had a ParentTracker, because
        /// _childrenRecorders is null otherwise.
        /// </summary>
        internal void RemoveChildToUpdate(GameObjectRecorder gameObjectRecorder)
        {
            _childrenRecorders.RemoveToUpdate(gameObjectRecorder);
        }

        internal void AddChildToUpdate(GameObjectRecorder gameObjectRecorder)
        {
            _childrenRecorders.AddToUpdate(gameObjectRecorder, true);
        }

        internal void RemoveChildToPlay(GameObjectRecorder gameObjectRecorder)
        {
            _childrenRecorders.RemoveRecorder(gameObjectRecorder);
        }

        internal void AddChildToPlay(GameObjectRecorder gameObjectRecorder)
        {
            _childrenRecorders.AddRecorder(gameObjectRecorder, false);
        }
    }
}
