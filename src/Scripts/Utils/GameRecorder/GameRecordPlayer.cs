using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Note: I choosed to instanciate GameObject when we need to (everytime if X ms pass) 
    /// instead of instantiating them all and removing them when appeared->disappeared.
    /// 
    /// Pros:
    /// - Small memory taken at first.
    /// </summary>
    public class GameRecordPlayer : MonoBehaviour
    {
        #region fields

        #region Play

        GameObjectRecorders GameObjectRecorders { get => _gameRecord.GameObjectRecorders; /* shortand */}
        int _playCount;
        GameRecord _gameRecordOriginal;
        GameRecord _gameRecord;
        GameObjectRecorders _instanciatedGameObjects;


        [SerializeField, ReadOnlyField] private bool _isPlaying;
        float _playStartTime;
        GameObject _playParent;

        float ElapsedTime => Time.time - _playStartTime;
        public bool IsFinished => ElapsedTime > _gameRecord.EndTime - _gameRecord.StartTime;

        /// <summary>
        /// This dictionnary is filled only when an object instanciated. So it will only
        /// contains the GO that are currently instanciated. We use that mostly for debug purpose
        /// </summary>
        Dictionary<int, GameObjectRecorder> _idTorecorder;
        private void Awake()
        {
            _isPlaying = false;
        }

        public void Stop()
        {
            _isPlaying = false;

            GameObjectFactory.Destroy(_playParent);

            _instanciatedGameObjects = null; // Garbage collector should work
            _playStartTime = -1;
        }

        public void Play(GameRecord gameRecord)
        {
            if (_isPlaying)
                Stop();

            ++_playCount;
            _gameRecordOriginal = gameRecord;
            _gameRecord = gameRecord.Clone();
            _isPlaying = true;
            _playStartTime = Time.time;

            _playParent = GameObjectFactory.Instantiate($"Player parent #{_playCount}");
            _playParent.transform.SetParent(transform);

            _instanciatedGameObjects = new GameObjectRecorders();
            _idTorecorder = new Dictionary<int, GameObjectRecorder>();
        }

        public void Replay()
        {
            Play(_gameRecordOriginal);
        }

        void InstanciateMissingGameObjects()
        {
            var recordersToInstensiate = GameObjectRecorders.GetAndRemoveAllRecordersCreatedBefore(_gameRecord.StartTime + ElapsedTime);

            foreach (var recorder in recordersToInstensiate) // Instanciate GameObjectRecorder
            {
                GameRecorderLogger.Log($"Spawning {recorder.ToIdentifierString()}...", Logger.Level.Verbose);
                recorder.FillRecordersMapping(_idTorecorder);

                if (!recorder.Original && !recorder.HasParent)
                {
                    GameRecorderLogger.Log($"No original so ignored. ({recorder.ToIdentifierString()})", Logger.Level.Info);
                    continue;
                }

                GameObject instantiatedGameObject;
                if (recorder.Original)
                {
                    instantiatedGameObject = GameObjectFactory.Instantiate(
                        recorder.Original,
                        recorder.InitialPosition,
                        recorder.InitialRotation,
                        _playParent.transform
                    );
                }
                else
                {
                    GameRecorderLogger.Log($"Not handled", Logger.Level.Error);
                    continue;
                }

                GameObjectComponentCleaner.RemoveUnecessaryComponentForReplay(instantiatedGameObject);

                recorder.SetGameObject(instantiatedGameObject);

                recorder.SetDestroyDeathTimeFromNow(_gameRecord.StartTime);

                // Apply initial records
                // It is useful when an object spawned at startTime and we want to skip some initial record.
                recorder.ApplyInitialState(_gameRecord.StartTime);


                // Add it to instanciated ones
                _instanciatedGameObjects.AddRecorder(recorder, toUpdateEveryFrame: false);
            }

        }


        public void Update()
        {
            if (!_isPlaying)
                return;


            if (IsFinished)
            {
                return;
            }

            InstanciateMissingGameObjects();

            float elapsedTime = ElapsedTime; // shortand

            var currentTimeToPlay = _gameRecord.StartTime + elapsedTime;
            _instanciatedGameObjects.DequeueAndApplyAllRecordUntilTimeReach(currentTimeToPlay);

        }

        public GameObjectRecorder GetRecorderWithTrackId(int trackId)
        {
            if (_idTorecorder.TryGetValue(trackId, out var recorder))
                return recorder;

            return null;
        }
        #endregion

        #endregion
    }
}
