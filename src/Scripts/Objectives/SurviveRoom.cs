/*
 * An objective room won by lasting _surviveTime seconds. Starting it sets the countdown, spawns
 * enemies from the listed spawners and centres the wave spawner on the room. Each started update
 * lowers the timer, cycles through the configured waves on their own delays, and fires timed
 * GameObjectsActiver entries once enough time has passed. Ending the room stops the waves and
 * destroys the enemies it spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using MapGenerator;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace ObjectiveRooms
{
    public class SurviveRoom : ObjectiveRoom, IObjectiveRoomWithTime
    {
        [SerializeField]
        private EnemyWaveSpawner _enemyWaveSpawner;
        [SerializeField]
        private float _surviveTime;
        [SerializeField]
        private WaveInfo[] _waves;
        [SerializeField]
        private EnemySpawner[] _enemySpawners;
        [SerializeField]
        private SerializedDictionary<float, GameObjectsActiver> _activateAtTimes;

        public float MaxTime => _surviveTime;
        /// <summary>
        /// Null whenever the room is not running; InternalEndRoom resets it.
        /// </summary>
        public float? TimeLeft => _time;

        private List<GameObject> _spawnedEnemies;
        private float? _time;

        /// <summary>
        /// Awake sets _waves to null when no wave spawner is assigned, which turns waves off
        /// through this check.
        /// </summary>
        private bool WantWave => _waves != null && _waves.Length > 0;

        [Serializable]
        class WaveInfo
        {
            public EnemyPrefabs EnemyPrefabs;
            public float TimeToBeat = 5.0f;
            public int Level = 2;
        }
        private float _spawnWaveTime;
        private int _currentWaveIndex;

        protected override void Awake()
        {
            base.Awake();
            if (WantWave && !_enemyWaveSpawner)
            {
                Debug.LogWarning($"({name}) No wave spawner defined. Disabling waves.");
                _waves = null;
            }

            // Only warns: spawners that are not manual still have DoSpawn called when the room
            // starts.
            if(_enemySpawners.Any(e=>e.GetSpawnAt() != EnemySpawner.SpawnAt.Manual))
            {
                Debug.LogWarning($"({name}) Enemy spawner given doesn't spawn manually ?");
            }
        }

        protected override void InternalEndRoom()
        {
            FloorButton.SetText("");
            if (_enemyWaveSpawner)
            {
                _enemyWaveSpawner.StopSpawning();
                _enemyWaveSpawner.KillInstanciatedEnemies();
            }

            if (_spawnedEnemies != null)
            {
                foreach (var spawnedEnemy in _spawnedEnemies)
                {
                    if (spawnedEnemy)
                    {
                        GameObjectFactory.Destroy(spawnedEnemy, 0.0f);
                    }
                }
            }
            _time = null;
        }

        protected override void InternalStartRoom()
        {
            _time = _surviveTime;


            if (_enemyWaveSpawner)
            {
                _enemyWaveSpawner.SetSpawnCenterPosition(GetComponent<RoomInfo>().GetBoxCollider().bounds.center.ToVector2XZ());
            }

            if (_enemySpawners != null)
            {
                _spawnedEnemies = new List<GameObject>();
                foreach (var spawner in _enemySpawners)
                {
                    _spawnedEnemies.AddRange(spawner.DoSpawn());
                }
            }

            // A zero wave timer and index -1 make the first started update trigger wave 0 at once.
            _spawnWaveTime = 0.0f;
            _currentWaveIndex = -1;
        }

        protected override void PlayStartRoomAnnouncer()
        {
            base.PlayStartRoomAnnouncer();
            GlobalSounds.Instance.AnnouncerPlayer.PlaySurvive();
        }

        protected override float GetStartRoomAnnouncerDuration()
        {
            return GlobalSounds.Instance.AnnouncerPlayer.GetSurviveDuration();
        }

        protected override void InternalStartedUpdate()
        {
            _time = _time - Time.deltaTime;
            // Success ends this update, so waves and timed entries stop on the same frame.
            if (_time <= 0.0f)
            {
                OnSuccess();
                return;
            }


            if (WantWave)
            {
                _spawnWaveTime -= Time.deltaTime;
                if (_spawnWaveTime <= 0.0f)
                {
                    // The modulo wraps the index, so waves repeat until time runs out. With 3
                    // waves the order is 0, 1, 2, 0, and so on.
                    _currentWaveIndex = (_currentWaveIndex + 1) % _waves.Length;
                    var wave = _waves[_currentWaveIndex];

                    _enemyWaveSpawner.TriggerWave(wave.Level, wave.EnemyPrefabs);

                    // TimeToBeat is only the delay before the next wave; it does not wait for
                    // enemies to die.
                    _spawnWaveTime = wave.TimeToBeat;
                }
            }

            // Gives the elapsed seconds. For example, a 60 s survive time with 45 s left gives 15,
            // so entries keyed at or below 15 are due.
            float startedSince = _surviveTime - _time.Value;
            // When nothing matches, FirstOrDefault returns a default pair with a null Value. At
            // most one due entry fires per frame.
            var actor = _activateAtTimes.FirstOrDefault(a => a.Key <= startedSince);
            if (actor.Value != null)
            {
                // Removing the entry makes it fire once. InternalStartRoom does not restore it.
                _activateAtTimes.Remove(actor.Key);
                actor.Value.Apply();
            }
        }

        public override LocalizedString GetIntroLocalizedString()
        {
            return new("Objective Room", "INTRO_SURVIVE");
        }
    }
}
