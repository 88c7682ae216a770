// Stand-in for UnityEngine.InputSystem.PlayerInputManager (Input System): joins players from its prefab and raises onPlayerJoined/onPlayerLeft.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class PlayerInputManager : MonoBehaviour
    {
        [SerializeField] private GameObject m_PlayerPrefab;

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

        internal void NotifyPlayerJoined(PlayerInput player)
        {
            if (_players.Contains(player))
            {
                return;
            }
            _players.Add(player);
            // Raised on every join here, like onPlayerLeft; the real manager raises both only when
            // set to invoke C# events, and sends messages by default.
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
