/*
 * An objective room won by clearing a fixed list of waves in order. Each wave can trigger the
 * shared EnemyWaveSpawner, its own EnemySpawners, or both. Updates wait until both have finished,
 * then either pause for _timeBetweenWaves seconds or, after the last wave, call TriggerNextWave,
 * which steps past the end and reports success. OnWavePaused and OnWaveStarted let listeners
 * follow the room's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGenerator;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace ObjectiveRooms
{
	public class WaveRoom : ObjectiveRoom
	{
        enum State
        {
            Pause,
            Wave
        }

        private State _waveRoomState;

        [SerializeField]
        private WaveInfo[] _waves = null;
        [SerializeField, ReadOnlyField]
        private int _currentWave;
        [SerializeField, Tooltip("Can be null if you only use Enemy spawner.")]
        private EnemyWaveSpawner _enemyWaveSpawner;

        private List<GameObject> _spawnedEnemies;

        /// <summary>
        /// Not serialized, so every room pauses 5 seconds between waves.
        /// </summary>
        private float _timeBetweenWaves = 5.0f;
        private float _time;

        public bool IsInPause => _waveRoomState == State.Pause;
        public int WaveCount => _waves.Length;
        public int CurrentWave => _currentWave;
        /// <summary>
        /// Counts down during a pause. For example, after 1.5 s it reads 3.5.
        /// </summary>
        public float PauseTimeLeft => _timeBetweenWaves - _time;

        public event Action<WaveRoom> OnWavePaused;
        public event Action<WaveRoom> OnWaveStarted;



        [Serializable]
        public class WaveInfo
        {
            public EnemyPrefabs EnemyPrefabs;
            public EnemySpawner[] EnemySpawners;
            public int Level = 1;
            public bool UseWaveSpawner = true;
        }



        protected override void InternalStartRoom()
        {
            // Set to -1 so the increment in TriggerNextWave starts at wave 0.
            _currentWave = -1;
            if (_enemyWaveSpawner)
            {
                _enemyWaveSpawner.SetSpawnCenterPosition(GetComponent<RoomInfo>().GetBoxCollider().bounds.center.ToVector2XZ());
            }
            TriggerNextWave();
        }

        protected override void PlayStartRoomAnnouncer()
        {
            base.PlayStartRoomAnnouncer();
            GlobalSounds.Instance.AnnouncerPlayer.PlayWaves();
        }

        protected override float GetStartRoomAnnouncerDuration()
        {
            return GlobalSounds.Instance.AnnouncerPlayer.GetWavesDuration();
        }

        private void SetPause()
        {
            _waveRoomState = State.Pause;
            _time = 0.0f;
            OnWavePaused?.Invoke(this);
        }

    

        private void TriggerNextWave()
        {
            _waveRoomState = State.Wave;
            // The increment happens before the bounds check, so reaching _waves.Length means every
            // wave is done.
            _currentWave++;

            if (_currentWave >= _waves.Length)
            {
                // The success path returns early, so OnWaveStarted is not raised for it.
                OnSuccess();
                FloorButton.SetText("");
                return;
            }

            var wave = _waves[_currentWave];
            if (wave.UseWaveSpawner)
            {
                if (!_enemyWaveSpawner)
                {
                    Debug.LogError($"({name}) You want to use EnemyWaveSpawner but it is null.");
                }
                else
                {
                    _enemyWaveSpawner.TriggerWave(wave.Level, wave.EnemyPrefabs);
                }
            }

            if(wave.EnemySpawners!= null && wave.EnemySpawners.Any())
            {
                // A new list replaces the previous wave's. Those enemies were already destroyed,
                // since the wave could not end otherwise.
                _spawnedEnemies = new List<GameObject>();

                foreach(var spawner in wave.EnemySpawners)
                {
                    // Only spawners without a minimum level of their own take the wave's level.
                    if(spawner.MinLevel <= 0)
                    {
                        spawner.SetLevel(wave.Level);
                    }
                    _spawnedEnemies.AddRange(spawner.DoSpawn(wave.EnemyPrefabs));
                }
            }

            // The first wave gets no notification, and the shown number is one-based: index 1 is
            // announced as wave 2.
            if (_currentWave > 0)
            {
                LocalizedString localizedString = new ("Objective Room", "CURRENT_WAVE_NOTIFICATION");
                localizedString.AddOrSetParameter("waveIndex", _currentWave + 1);
                Globals.Instance.GlobalNotification.Publish(localizedString, Color.white, 2.0f);
            }


            OnWaveStarted?.Invoke(this);
        }

        protected override void InternalEndRoom()
        {
            if (_enemyWaveSpawner)
            {
                _enemyWaveSpawner.StopSpawning();
                _enemyWaveSpawner.KillInstanciatedEnemies();
            }
            if (_spawnedEnemies != null)
            {
                foreach (var spawnedEnemy in _spawnedEnemies)
                {
                    GameObjectFactory.Destroy(spawnedEnemy, 0.0f);
                }
            }
        }

        protected override void InternalStartedUpdate()
        {
            if (_waveRoomState == State.Pause)
            {
                _time += Time.deltaTime;
                // The comparison is strict, so a pause lasts just over _timeBetweenWaves seconds.
                if (_time > _timeBetweenWaves)
                {
                    TriggerNextWave();
                }
            }
            else if (_waveRoomState == State.Wave)
            {
                // A wave ends only when every tracked spawned enemy is gone and the wave spawner
                // reports no wave in progress.
                bool nextWave = true;
                if (_spawnedEnemies != null)
                {
                    GameObjectUtils.RemoveDestroyedGameObjects(_spawnedEnemies);
                    if (_spawnedEnemies.Any())
                    {
                        nextWave = false;
                    }
                }
                if (_enemyWaveSpawner != null && _enemyWaveSpawner.WaveOnGoing)
                {
                    nextWave = false;
                }

                if (nextWave)
                {

                    // The last wave skips the pause. With 3 waves, after index 2 the test 3 < 3
                    // fails, so TriggerNextWave moves to 3 and reports success.
                    if (_currentWave + 1 < _waves.Length)
                    {
                        SetPause();
                    }
                    else
                    {
                        TriggerNextWave();
                    }

                }
            }
        }

        public override LocalizedString GetIntroLocalizedString()
        {
            LocalizedString localizedString = new ("Objective Room", "INTRO_WAVE");
            localizedString.AddOrSetParameter("waveCount", _waves.Length);
            return localizedString;
        }
    }
}
