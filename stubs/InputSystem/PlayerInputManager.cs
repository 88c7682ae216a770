// Stand-in for UnityEngine.InputSystem.PlayerInputManager (Input System): joins players from its prefab and raises onPlayerJoined/onPlayerLeft.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInputManager : MonoBehaviour
    {
        [SerializeField] private GameObject m_PlayerPrefab;
        [SerializeField] private int m_MaxPlayerCount = -1;
        [SerializeField] private bool m_AllowJoining = true;
        [SerializeField] private PlayerNotifications m_NotificationBehavior;

        [NonSerialized] private readonly List<PlayerInput> _players = new List<PlayerInput>();

        static PlayerInputManager()
        {
            Engine.ResetDone += () => instance = null;
        }

        public static PlayerInputManager instance { get; private set; }

        [field: NonSerialized]
        public event Action<PlayerInput> onPlayerJoined;

        [field: NonSerialized]
        public event Action<PlayerInput> onPlayerLeft;

        public GameObject playerPrefab
        {
            get => m_PlayerPrefab;
            set => m_PlayerPrefab = value;
        }

        public int maxPlayerCount => m_MaxPlayerCount;

        public int playerCount => _players.Count;

        public bool joiningEnabled => m_AllowJoining;

        public PlayerNotifications notificationBehavior
        {
            get => m_NotificationBehavior;
            set => m_NotificationBehavior = value;
        }

        public void EnableJoining()
        {
            m_AllowJoining = true;
        }

        public void DisableJoining()
        {
            m_AllowJoining = false;
        }

        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            return JoinPlayer(playerIndex, splitScreenIndex, controlScheme, pairWithDevice != null ? new[] { pairWithDevice } : null);
        }

        public PlayerInput JoinPlayer(int playerIndex, int splitScreenIndex, string controlScheme, params InputDevice[] pairWithDevices)
        {
            if (!CanJoin(playerIndex))
            {
                return null;
            }
            return PlayerInput.Instantiate(m_PlayerPrefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevices);
        }

        private bool CanJoin(int playerIndex)
        {
            if (m_PlayerPrefab == null)
            {
                Debug.LogError("playerPrefab must be set in order to be able to join new players");
                return false;
            }
            if (m_MaxPlayerCount >= 0 && playerCount >= m_MaxPlayerCount)
            {
                Debug.LogError("Have reached maximum player count of " + m_MaxPlayerCount);
                return false;
            }
            if (playerIndex >= 0 && PlayerInput.all.Any(p => p.playerIndex == playerIndex))
            {
                Debug.LogError($"Player index #{playerIndex} is already taken");
                return false;
            }
            return true;
        }

        internal void NotifyPlayerJoined(PlayerInput player)
        {
            if (_players.Contains(player))
            {
                return;
            }
            _players.Add(player);
            onPlayerJoined?.Invoke(player);
        }

        internal void NotifyPlayerLeft(PlayerInput player)
        {
            if (!_players.Remove(player))
            {
                return;
            }
            onPlayerLeft?.Invoke(player);
        }

        private void OnEnable()
        {
            instance = this;
            foreach (PlayerInput player in PlayerInput.all)
            {
                NotifyPlayerJoined(player);
            }
        }

        private void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
