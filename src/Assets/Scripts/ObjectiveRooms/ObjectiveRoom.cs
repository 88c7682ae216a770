/*
 * Base component for objective rooms, moving each room from waiting for heroes, to started, to
 * finished. While waiting, it compares the heroes on the floor button with the alive heroes and
 * starts when every alive hero stands on it. Starting sets up sounds, forbid-out indicators and
 * activers, then calls the subclass's InternalStartRoom. Each started frame fails the room if no
 * hero is alive and otherwise defers to InternalStartedUpdate. OnSuccess and OnFail, called by
 * subclasses or by a hero leaving, both go through EndRoom, which reverts the start activers and
 * calls InternalEndRoom.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ObjectiveRooms;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace ObjectiveRooms
{
    public abstract class ObjectiveRoom : MonoBehaviour
    {
        [SerializeField]
        private ObjectiveRoomData _objectiveRoomData;
        [SerializeField]
        private ObjectiveRoomCommonData _objectiveRoomCommonData;

        [SerializeField]
        [ReadOnlyField]
        private State _state;
        [SerializeField]
        private GameObjectsActiver _startActivers;
        [SerializeField]
        private GameObjectsActiver _successActivers;
        [SerializeField]
        private GameObjectsActiver _endActivers;

        private List<GameObject> _forbidOuts;

        /// <summary>
        /// Shared by every room: it is set on start and cleared when a room ends or is destroyed
        /// while started, so it reflects the latest such change rather than a count of running
        /// rooms.
        /// </summary>
        public static bool AllObjectiveRoomStarted = false;
        /// <summary>
        /// Static counterparts of the instance events, raised with the room as the argument so
        /// listeners need no reference to a specific room.
        /// </summary>
        public static System.Action<ObjectiveRoom> AllOnStarted, AllOnSucceed, AllOnFailed, AllOnFinished;

        public abstract LocalizedString GetIntroLocalizedString();

        public FloorButton FloorButton => _objectiveRoomCommonData.FloorButton;

        public Vector3 FloorButtonPosition => _objectiveRoomCommonData.GetFloorButtonPosition();

        public event System.Action OnWaited, OnWaitChanged, OnStarted, OnSucceed, OnFailed, OnFinished;

        public bool IsStarted => _state == State.Started;

        public bool IsFinished => _state == State.Finished;

        /// <summary>
        /// Set in EndRoom before OnFinished fires, so OnFinished handlers can already read the
        /// outcome.
        /// </summary>
        public bool FinishedWithSuccess { get; private set; }

        public AmeliorationChest[] Chests => _objectiveRoomCommonData.Chests;

        protected abstract void InternalStartRoom();
        
        protected abstract void InternalEndRoom();

        protected abstract void InternalStartedUpdate();

        protected virtual void Awake()
        {
            _objectiveRoomCommonData.SetupObjectiveRoom(this);
            // OnOneHeroLeave acts only in the started state, so leaving while waiting or after the
            // end is ignored.
            _objectiveRoomCommonData.RoomLeaverDetector.OnOneHeroOut += OnOneHeroLeave;

            FloorButton.OnHeroEnter += OnButtonPressed;
            FloorButton.OnHeroLeave += OnButtonUnpressed;
            FloorButton.SetState(FloorButton.State.Activable);
            _state = State.WaitHeroes;
            OnWaited?.Invoke();
            // The check runs at once, so if every alive hero is already on the button, the room
            // starts during Awake.
            UpdateWaitingStatus();
            _forbidOuts = new List<GameObject>();
            if (_objectiveRoomCommonData.IntroText)
            {
                _objectiveRoomCommonData.IntroText.SetLocalizedString(GetIntroLocalizedString());
            }
            else
            {
                Debug.LogWarning($"{name} No intro text");
            }
        }

        protected virtual void OnDestroy()
        {
            // Unity's null checks cover the button or detector being destroyed first during
            // teardown.
            if (FloorButton)
            {
                FloorButton.OnHeroEnter -= OnButtonPressed;
                FloorButton.OnHeroLeave -= OnButtonUnpressed;
            }
            if (_objectiveRoomCommonData.RoomLeaverDetector)
            {
                _objectiveRoomCommonData.RoomLeaverDetector.OnOneHeroOut -= OnOneHeroLeave;
            }
            // Resets the shared flag when a running room is destroyed, because EndRoom does not
            // run for it.
            if (_state == State.Started)
            {
                AllObjectiveRoomStarted = false;
            }
        }

        private void OnButtonPressed(Hero hero)
        {
            if (_state == State.WaitHeroes)
            {
                UpdateWaitingStatus();
            }
        }

        private void OnButtonUnpressed(Hero hero)
        {
            if (_state == State.WaitHeroes)
            {
                UpdateWaitingStatus();
            }
        }

        private void DisplayForbidOuts(bool display)
        {
            if (display)
            {
                foreach (var entry in GetComponent<MapGenerator.RoomInfo>().GetEntries())
                {
                    // Indicators go only on open doorways that do not lead to a hidden room.
                    if (entry.DoorState == MapGenerator.RoomEntry.State.Open && !entry.LinkedHiddenRoom)
                    {
                        Debug.Log($"Create forbid out indicator for entry {entry.gameObject.name}. (State: {entry.DoorState}).");
                        Vector3 position = entry.transform.position;
                        Quaternion rotation = entry.transform.rotation;
                        GameObject instance = GameObjectFactory.Instantiate(_objectiveRoomData.ForbidOutPrefab, position, rotation, transform);
                        instance.name = "Forbid out indicator for " + entry.gameObject.name;
                        var direction = instance.GetComponentInChildren<ForbidOutDirection>();
                        if (direction)
                        {
                            // The direction is the negated open-to vector flattened to y = 0, so
                            // it points opposite the doorway's opening direction.
                            direction.SetGlobalDirection(-entry.OpenToDirection.GetDirectionVector().ToVector3WithY0());
                        }
                        _forbidOuts.Add(instance);
                    }
                    else
                    {
                        Debug.Log($"Ignore creation of forbid out indicator for entry {entry.gameObject.name} (State: {entry.DoorState}.)");
                    }
                }
            }
            else
            {
                foreach (var forbidOut in _forbidOuts)
                {
                    GameObjectFactory.Destroy(forbidOut);
                }
                // Clearing the list after destroying the indicators lets a later display call
                // start from an empty list.
                _forbidOuts.Clear();
            }
        }

        private void StartRoom()
        {
            // Repeated start attempts are logged and ignored.
            if (_state == State.Started)
            {
                Debug.LogError("Want to start something already started?");
                return;
            }
            _state = State.Started;
            AllObjectiveRoomStarted = true;
            FloorButton.SetState(FloorButton.State.Active);
            GameObject roomLeaver = _objectiveRoomCommonData.RoomLeaverDetector.gameObject;

            // Each hidden room's collider bounds become an extra trigger box on the leaver
            // detector, with centre and size converted from world space into the detector's local
            // space.
            if (GetComponentsInChildren<HiddenRoom>() is { } hiddenRoomTriggers)
            {
                foreach (var hiddenRoomTrigger in hiddenRoomTriggers)
                {
                    var triggerZoom = hiddenRoomTrigger.GetColliderBounds();
                    var boxCollider = roomLeaver.AddComponent<BoxCollider>();
                    boxCollider.isTrigger = true;
                    boxCollider.center = roomLeaver.transform.InverseTransformPoint(triggerZoom.center);
                    boxCollider.size = roomLeaver.transform.InverseTransformVector(triggerZoom.size);
                }
            }

            Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_objectiveRoomData.StartSound);

            PlayStartRoomAnnouncer();

            // The hero voice gets the announcer duration plus 0.25 s; for example, a 1.5 s
            // announcer gives 1.75.
            Globals.Instance.GetOldestsPlayedSoundPlayer()
                .PlayStartObjectiveRoom(GetStartRoomAnnouncerDuration() + 0.25f);

            DisplayForbidOuts(true);
            GamepadShakersManager.Instance.ShakeAll(0f, 0.25f, 0.5f);
            _objectiveRoomCommonData.StartAnimationActiver.Apply();
            _startActivers.Apply();
            // Subclass setup runs after the activers and before OnStarted, so OnStarted listeners
            // run after the subclass has spawned its content.
            InternalStartRoom();
            OnStarted?.Invoke();
            AllOnStarted?.Invoke(this);
        }

        private void EndRoom(bool isSuccess)
        {
            // Only a started room can end. Because the state becomes Finished straight away, any
            // later EndRoom call is rejected here.
            if (_state != State.Started)
            {
                Debug.LogError("Want to end something not started?");
                return;
            }
            _state = State.Finished;
            FinishedWithSuccess = isSuccess;
            // The button's colour shows the outcome, and only a success splits its mesh.
            FloorButton.SetDisableColor(isSuccess ? ColorPalette.OK : ColorPalette.NotOK);
            FloorButton.SetState(FloorButton.State.Disable);
            if (isSuccess)
            {
                _objectiveRoomCommonData.FloorButtonMeshSplitter.Split();
            }
            // OnFinished fires here, before OnSucceed or OnFailed, which are raised after EndRoom
            // returns.
            OnFinished?.Invoke();
            AllOnFinished?.Invoke(this);
            AllObjectiveRoomStarted = false;

            DisplayForbidOuts(false);
            GamepadShakersManager.Instance.ShakeAll(0f, 0.25f, 0.5f);
            _endActivers.Apply();
            _startActivers.Revert();
            // InternalEndRoom runs last, after the start activers are reverted.
            InternalEndRoom();
        }

        private void UpdateWaitingStatus()
        {
            int waited = GetHeroesReady().Count();
            int aliveCount = Globals.Instance.GetAliveHeroes().Count();

            // Starting needs at least one alive hero and every alive hero on the button. With 3
            // alive and 2 on it, the text reads 2 / 3; with 0 alive, the room never starts.
            if (aliveCount > 0 && waited >= aliveCount)
            {
                FloorButton.SetText("");
                StartRoom();
            }
            else
            {
                FloorButton.SetText($"<sprite index=1> {waited} / {aliveCount}");
                OnWaitChanged?.Invoke();
            }
        }

        private void StartedUpdate()
        {
            // If every hero is dead, the room fails with the default message and no extra voice
            // delay, and the subclass update is skipped that frame.
            if (Globals.Instance.GetAliveHeroes().Count() == 0)
            {
                OnFail();
            }
            else
            {
                InternalStartedUpdate();
            }
        }

        private void Update()
        {
            // Finished rooms do no per-frame work.
            switch (_state)
            {
                case State.WaitHeroes:
                    UpdateWaitingStatus();
                    break;
                case State.Started:
                    StartedUpdate();
                    break;
            }
        }

        protected virtual void InternalOnSuccess() { }

        protected void OnSuccess()
        {
            // The subclass hook runs before EndRoom, so InternalEndRoom sees any state the hook
            // changes.
            InternalOnSuccess();
            EndRoom(true);
            Globals.Instance.GlobalNotification.Publish(
                new LocalizedString("Objective Room", "SUCCESS_NOTIFICATION"),
                Color.white,
                2f);
            // Chests become available only on success, and coins drop only when that unlock is
            // saved.
            _objectiveRoomCommonData.ChestsParent.gameObject.SetActive(true);
            if (SavedInfo.Instance.CoinsOnObjectiveRoomsUnlocked)
            {
                _objectiveRoomCommonData.DropOnDeath.DoDrop();
            }
            Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_objectiveRoomData.WinSound);
            GlobalSounds.Instance.AnnouncerPlayer.PlaySucceed();

            Globals.Instance.GetOldestsPlayedSoundPlayer()
                .PlayWinObjectiveRoom(GlobalSounds.Instance.AnnouncerPlayer.GetSucceedDuration() + 0.25f);
            _successActivers.Apply();
            OnSucceed?.Invoke();
            AllOnSucceed?.Invoke(this);
        }

        protected virtual void InternalOnFail() { }

        protected void OnFail(
            LocalizedString failReasonString = null,
            float heroVoiceDelay = 0f)
        {
            // The subclass hook runs first, then EndRoom; a null fail reason falls back to the
            // generic message.
            InternalOnFail();
            EndRoom(false);
            failReasonString ??= new LocalizedString(
                    "Objective Room",
                    "FAILED_NOTIFICATION");
            Globals.Instance.GlobalNotification.Publish(
                failReasonString,
                Color.white,
                2f);
            Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_objectiveRoomData.LostSound);

            Globals.Instance.GetOldestsPlayedSoundPlayer()
                .PlayLoseObjectiveRoom(heroVoiceDelay + 0.25f);

            OnFailed?.Invoke();
            AllOnFailed?.Invoke(this);

        }
        
        private void OnOneHeroLeave()
        {
            Debug.Log("Hero leave");
            // Any hero leaving during a run fails the room as cowardly.
            if (_state == State.Started) {
                GlobalSounds.Instance.AnnouncerPlayer.PlayFailCoward();
                OnFail(new LocalizedString("Objective Room", "FAILED_NOTIFICATION_COWARD"), GlobalSounds.Instance.AnnouncerPlayer.GetFailCowardDuration());
            }
        }

        public IEnumerable<Hero> GetHeroesReady()
        {
            // Heroes the button's detector currently reports inside it; their count drives the
            // waiting check.
            return FloorButton.HeroDetector.GetHeroesIn();
        }

        void OnDrawGizmos()
        {
            if (_objectiveRoomCommonData.Chests != null)
            {
                // Editor gizmo: half-transparent magenta cubes at each chest position, flattened
                // to y = 0, with missing chests skipped.
                Gizmos.color = Color.magenta.CloneWithAlpha(0.5f);
                foreach (var chest in _objectiveRoomCommonData.Chests)
                {
                    if (chest)
                    {
                        Gizmos.DrawCube(chest.transform.position.WithY(0), Vector3.one * 0.5f);
                    }
                }
            }
        }

        protected virtual void PlayStartRoomAnnouncer() { }

        /// <summary>
        /// The default of 0 means the hero voice waits only the fixed 0.25 s when a subclass has no
        /// announcer.
        /// </summary>
        protected virtual float GetStartRoomAnnouncerDuration()
        {
            return 0f;
        }
        
        /// <summary>
        /// Rooms move only forward, from WaitHeroes to Started to Finished; nothing here returns a
        /// room to WaitHeroes.
        /// </summary>
        private enum State
        {
            WaitHeroes,
            Started,
            Finished,
        }
    }
}
