/*
 * Holds a set of GameObjectRecorder instances in two lists. The first holds all recorders and is
 * used for playback, cleanup and counts. The second is the subset sampled on each frame.
 * RecordState first removes from the update subset any recorder that no longer wants updates, then
 * trims and samples the rest. The playback methods walk the full list and pass time down to each
 * recorder, and through them to nested child sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Profiling;

namespace GameRecorders
{
    public class GameObjectRecorders : IDisposable
    {
        private static readonly ProfilerMarker _profileCleanUpUpdate = new("GameObjectRecorders.CleanUpUpdate");
        private static readonly ProfilerMarker _profileCleanUpAll = new("GameObjectRecorders.CleanUpAll");
        private static readonly ProfilerMarker _profileCleanupStates = new("GameObjectRecorders.CleanUpStates");
        private static readonly ProfilerMarker _profileRecord = new("GameObjectRecorders.Record");

        /// <summary>
        /// Holds every recorder, including those no longer updated.
        /// </summary>
        private List<GameObjectRecorder> _gameObjectsRecorders;
        /// <summary>
        /// Holds the subset sampled by RecordState, which can shrink on any frame.
        /// </summary>
        private List<GameObjectRecorder> _gameObjectsRecordersToUpdate;

        public GameObjectRecorders()
        {
            _gameObjectsRecorders = new();
            _gameObjectsRecordersToUpdate = new();
        }

        public GameObjectRecorders CloneToPlayLater()
        {
            GameObjectRecorders clone = new();
            foreach (GameObjectRecorder o in _gameObjectsRecorders)
            {
                // Clones are added without every-frame updating, because a cloned set is only
                // replayed.
                clone.AddRecorder(o.CloneToPlayLater(), false);
            }

            return clone;
        }

        public void AddRecorder(GameObjectRecorder gameObjectRecorder, bool toUpdateEveryFrame)
        {
            GameRecorderLogger.Log("Add GameObjectRecorder : " + gameObjectRecorder.ToIdentifierString(), Logger.Level.Verbose);
            _gameObjectsRecorders.Add(gameObjectRecorder);
            if (toUpdateEveryFrame)
            {
                _gameObjectsRecordersToUpdate.Add(gameObjectRecorder);
            }
        }

        internal void RemoveRecorder(GameObjectRecorder gameObjectRecorder)
        {
            _gameObjectsRecordersToUpdate.Remove(gameObjectRecorder);
            _gameObjectsRecorders.Remove(gameObjectRecorder);
        }

        public void CleanUpAllRecorders(float timeLimit)
        {
            using (_profileCleanUpAll.Auto())
            {
                // Walks backwards so that RemoveAt never shifts an item that has not been checked
                // yet. Only recorders destroyed before timeLimit are removed and disposed.
                for (int i = _gameObjectsRecorders.Count - 1; i >= 0; i--)
                {
                    GameObjectRecorder o = _gameObjectsRecorders[i];
                    if (o.IsDestroyedAndUnderTimeLimit(timeLimit))
                    {
                        GameRecorderLogger.Log($"Cleanup: removing {o.ToIdentifierString()}", Logger.Level.Verbose);
                        _gameObjectsRecorders.RemoveAt(i);
                        o.Dispose();
                    }
                }
            }
        }

        public void RecordState(float currentTime, float timeLimit)
        {
            int i = 0;
            // Advances the index only when nothing was removed, so the item that slides into slot
            // i is checked too.
            while (i < _gameObjectsRecordersToUpdate.Count())
            {
                GameObjectRecorder recorder = _gameObjectsRecordersToUpdate[i];
                if (recorder.DontWantToBeUpdatedAnymore(currentTime))
                {
                    GameRecorderLogger.Log($"Remove {recorder.ToIdentifierString()} that doesn't want to be updated anymore.", Logger.Level.VeryVerbose);
                    _gameObjectsRecordersToUpdate.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // Old states are trimmed before the new sample is taken, so each recorder keeps only
            // the states from timeLimit onward plus the new sample.
            foreach (GameObjectRecorder o in _gameObjectsRecordersToUpdate)
            {
                o.RemoveStatesBefore(timeLimit);
                o.RecordState(currentTime, timeLimit);
            }
        }

        public int RecorderCount()
        {
            return _gameObjectsRecorders.Count();
        }

        public int TotalStateCount()
        {
            return _gameObjectsRecorders.Sum(o => o.GetStatesCount());
        }

        public string ToDebugString()
        {
            string result = "";
            foreach (GameObjectRecorder gameObjectRecorder in _gameObjectsRecorders)
            {
                // Marks each recorder with whether it is still in the update subset.
                bool isUpdated = _gameObjectsRecordersToUpdate.Any(g => g == gameObjectRecorder);
                result += Environment.NewLine + Environment.NewLine
                    + gameObjectRecorder.ToDebugString() + Environment.NewLine
                    + string.Format("Updated every frame: {0}", isUpdated);
            }
            return result;
        }

        public IEnumerable<GameObjectRecorder> GetAllRecorders()
        {
            return _gameObjectsRecorders;
        }

        internal void ApplyInitialState(float time)
        {
            foreach (GameObjectRecorder o in _gameObjectsRecorders.CloneCollection())
            {
                o.ApplyInitialState(time);
            }
        }

        internal void DequeueAndApplyAllRecordUntilTimeReach(float time)
        {
            bool needClean = false;
            // Recorders whose object no longer exists are skipped. The full list is rebuilt
            // without them once, after the loop, and only when at least one was missing.
            foreach (GameObjectRecorder o in _gameObjectsRecorders.CloneCollection())
            {
                if (!o.GameObject)
                {
                    GameRecorderLogger.Log($"{o.ToIdentifierString()} no longer exist.", Logger.Level.Verbose);
                    needClean = true;
                    continue;
                }
                o.DequeueAndApplyAllRecordUntilTimeReach(time);
            }

            if (needClean)
            {
                _gameObjectsRecorders = _gameObjectsRecorders.Where(g => g.GameObject).ToList();
            }
        }

        internal void RemoveStatesBefore(float time)
        {
            foreach (GameObjectRecorder o in _gameObjectsRecorders)
            {
                o.RemoveStatesBefore(time);
            }
        }

        internal IEnumerable<GameObjectRecorder> GetAndRemoveAllRecordersCreatedBefore(float time)
        {
            // The query is put into a list before the removal loop, so removing items doesn't
            // disturb it. The update subset is left as it is.
            List<GameObjectRecorder> recorders = _gameObjectsRecorders.Where(g => g.CreationTime < time).ToList();
            foreach (GameObjectRecorder o in recorders)
            {
                _gameObjectsRecorders.Remove(o);
            }

            return recorders;
        }

        internal void SetDestroyDeathTimeFromNow(float minimalPossibleCreationTime)
        {
            foreach (GameObjectRecorder o in _gameObjectsRecorders)
            {
                o.SetDestroyDeathTimeFromNow(minimalPossibleCreationTime);
            }
        }

        public void Dispose()
        {
            foreach (var recorder in _gameObjectsRecorders)
            {
                recorder.Dispose();
            }
        }

        internal void FillRecordersMapping(Dictionary<int, GameObjectRecorder> recorders)
        {
            foreach(GameObjectRecorder recorder in _gameObjectsRecorders)
            {
                recorder.FillRecordersMapping(recorders);
            }
        }

        /// <summary>
        /// Adds to the update subset only; the full list is not changed.
        /// </summary>
        internal void AddToUpdate(GameObjectRecorder gameObjectRecorder, bool toUpdateEveryFrame)
        {
            _gameObjectsRecordersToUpdate.Add(gameObjectRecorder);
        }

        internal void RemoveToUpdate(GameObjectRecorder gameObjectRecorder)
        {
            _gameObjectsRecordersToUpdate.Remove(gameObjectRecorder);
        }
    }
}
