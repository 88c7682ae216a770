/*
 * Runs a kill-all objective. When the heroes start the room, it spawns enemies from its spawners,
 * activates the pre-placed enemies and tracks every resulting GameObject in one list. Enemies that
 * summon others through an Invocator have their summons added to that same list, so the summons
 * must die too. Each started frame counts a timer down: reaching zero fails the room with a
 * timeout message, and otherwise the room succeeds once the tracked list is empty. Ending the room
 * either way destroys whatever tracked enemies remain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace ObjectiveRooms
{
    public class KillAllRoom : ObjectiveRoom, IObjectiveRoomWithTime
    {
        [SerializeField, Tooltip("They will instanciate their enemies when the room starts")]
        private EnemySpawner[] _enemySpawners;
        [SerializeField, Tooltip("They will be activated when the room starts. !!! If won't scale with player count !!!")]
        private Enemy[] _enemies;
        [SerializeField, ReadOnlyField]
        private List<GameObject> _instantiatedEnemies;

        [SerializeField]
        private float _timeToKill = 30f;
        private float _time;
        

        public float MaxTime => _timeToKill;

        /// <summary>
        /// Null whenever the room is not in its started state, which includes after it finishes.
        /// </summary>
        public float? TimeLeft => IsStarted ? _time : default(float?);

        public int AliveEnemiesCount => _instantiatedEnemies.Count;

        protected override void Awake()
        {
            base.Awake();
            // Unity's bool conversion treats unassigned or destroyed spawners as false, so they
            // are logged and filtered out before the room can call DoSpawn on them.
            if (_enemySpawners.Any(e => !e))
            {
                Debug.LogError($"({name}) have undefined enemy spawners. Cleanup needed.");
                _enemySpawners = _enemySpawners.Where(e => e).ToArray();
            }
        }

        protected override void InternalStartRoom()
        {
            // The countdown restarts from _timeToKill on each start. For example, 30 s at 60 fps
            // takes about 1800 frames to run out.
            _time = _timeToKill;
            if (_enemySpawners != null)
            {
                foreach (var enemySpawner in _enemySpawners)
                {
                    var spawned = enemySpawner.DoSpawn();
                    AddSpawnedEnemies(spawned);
                }
            }

            if (_enemies != null)
            {
                foreach (var enemy in _enemies)
                {
                    enemy.gameObject.SetActive(true);
                    AddSpawnedEnemy(enemy.gameObject);
                }
            }
        }

        protected override void PlayStartRoomAnnouncer()
        {
            base.PlayStartRoomAnnouncer();
            GlobalSounds.Instance.AnnouncerPlayer.PlayKillThemAll();
        }

        protected override float GetStartRoomAnnouncerDuration()
        {
            return GlobalSounds.Instance.AnnouncerPlayer.GetKillThemAllDuration();
        }

        protected override void InternalEndRoom()
        {
            foreach (var enemy in _instantiatedEnemies)
            {
                GameObjectFactory.Destroy(enemy);
            }
        }

        protected override void InternalStartedUpdate()
        {
            // The timeout is checked before the enemy count, so if the last enemy dies on the
            // frame the timer expires, the room still fails.
            _time -= Time.deltaTime;
            if (_time <= 0)
            {
                GlobalSounds.Instance.AnnouncerPlayer.PlayFailTimeout();
                OnFail(new LocalizedString("Objective Room", "FAILED_NOTIFICATION_TIMEOUT"), GlobalSounds.Instance.AnnouncerPlayer.GetFailTimeoutDuration());
                return;
            }

            // The list is pruned with RemoveDestroyedGameObjects before the emptiness check, so
            // success fires once nothing tracked is left.
            _instantiatedEnemies.RemoveDestroyedGameObjects();
            if (!_instantiatedEnemies.Any())
            {
                OnSuccess();
            }
        }

        private void AddSpawnedEnemy(GameObject enemy)
        {
            _instantiatedEnemies.Add(enemy);
            // Summoners are watched so that anything they create later must also be killed before
            // the room succeeds.
            if (enemy.TryGetComponent<Invocator>(out var invocator))
            {
                invocator.OnInvoke += OnEnemyInvoke;
            }
        }

        private void AddSpawnedEnemies(IEnumerable<GameObject> enemies)
        {
            foreach (var enemy in enemies)
            {
                AddSpawnedEnemy(enemy);
            }
        }

        private void OnEnemyInvoke(GameObject spawned)
        {
            AddSpawnedEnemy(spawned);
        }

        public override LocalizedString GetIntroLocalizedString()
        {
            return new LocalizedString(
                "Objective Room",
                "INTRO_KILL_THEM_ALL");
        }
    }
}
