/*
 * Runs a miniboss objective. Starting the room spawns escort enemies from each spawner,
 * instantiates the miniboss under the room at a marker position, wakes it and starts a countdown.
 * Success comes only from the miniboss's Health raising OnLastLifeRemoved, so the escorts do not
 * need to die. The countdown fails the room at zero, and on failure the miniboss is destroyed
 * before the base end sequence runs. Ending either way destroys the escorts and the miniboss's
 * invocations and clears the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace ObjectiveRooms
{
    public class MinibossRoom : ObjectiveRoom, IObjectiveRoomWithTime
    {
        [SerializeField]
        private GameObject _miniBossPrefab;
        [SerializeField]
        private GameObject _miniBossPosition;
        [SerializeField]
        [ReadOnlyField]
        private GameObject _miniboss;
        [SerializeField]
        private EnemySpawner[] _enemySpawners;
        [SerializeField]
        [ReadOnlyField]
        private List<GameObject> _instantiatedEnemies;

        [SerializeField]
        private float _timeToKill = 30f;
        private float? _time;

        public float MaxTime => _timeToKill;

        /// <summary>
        /// Null before the first start, and null again after InternalEndRoom clears it.
        /// </summary>
        public float? TimeLeft => _time;

        protected override void Awake()
        {
            base.Awake();
            // Replaces any serialized list contents with an empty list before the room can start.
            _instantiatedEnemies = new List<GameObject>();
        }

        protected override void InternalStartRoom()
        {
            foreach (var enemySpawner in _enemySpawners)
            {
                var enemies = enemySpawner.DoSpawn();
                _instantiatedEnemies.AddRange(enemies);
            }
            _miniboss = GameObjectFactory.Instantiate(_miniBossPrefab, _miniBossPosition.transform.position, Quaternion.identity, transform);
            _miniboss.GetComponent<Health>().OnLastLifeRemoved += OnMinibossLastLifeRemoved;
            _miniboss.GetComponent<Enemy>().WakeUp(true);
            // The timer is set last, so TimeLeft stays null until the miniboss exists.
            _time = _timeToKill;
        }

        protected override void PlayStartRoomAnnouncer()
        {
            base.PlayStartRoomAnnouncer();
            GlobalSounds.Instance.AnnouncerPlayer.PlayMiniboss();
        }

        protected override float GetStartRoomAnnouncerDuration()
        {
            return GlobalSounds.Instance.AnnouncerPlayer.GetMinibossDuration();
        }

        private void OnMinibossLastLifeRemoved(Health a, Component __)
        {
            OnSuccess();
        }

        protected override void InternalOnFail()
        {
            base.InternalOnFail();
            // OnFail runs InternalOnFail before EndRoom, so the miniboss is already gone when
            // InternalEndRoom checks it. On success it is not destroyed here.
            GameObjectFactory.Destroy(_miniboss);
        }

        protected override void InternalEndRoom()
        {
            foreach (var enemy in _instantiatedEnemies)
            {
                GameObjectFactory.Destroy(enemy);
            }
            // Unity's null check skips this when the miniboss has already been destroyed.
            if (_miniboss && _miniboss.TryGetComponent<Invocator>(out var invocator))
            {
                foreach(var invocation in invocator.Invocations)
                {
                    GameObjectFactory.Destroy(invocation);
                }
            }
            _miniboss = null;
            FloorButton.SetText("");
            _time = null;
        }

        protected override void InternalStartedUpdate()
        {
            // This is lifted arithmetic on a nullable: if _time is null, the result stays null and
            // the comparison below is false, so nothing fails.
            _time -= Time.deltaTime;
            if (_time <= 0)
            {
                GlobalSounds.Instance.AnnouncerPlayer.PlayFailTimeout();
                OnFail(new LocalizedString("Objective Room", "FAILED_NOTIFICATION_TIMEOUT"), GlobalSounds.Instance.AnnouncerPlayer.GetFailTimeoutDuration());
            }
        }

        public override LocalizedString GetIntroLocalizedString()
        {
            return new LocalizedString("Objective Room", "INTRO_MINIBOSS");
        }
    }
}
