/*
 * Plays a sequence of GameRecords one after another on a single GameRecordPlayer. Play fills a
 * queue and starts the first record. Update polls the player, and each time the player reports it
 * is finished, the next record is started. When Play is given an empty sequence, or once the queue
 * runs dry, the state becomes Finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    public class MultipleGameRecordPlayer : MonoBehaviour
    {
        [SerializeField] private GameRecordPlayer _gameRecordPlayer;

        Queue<GameRecord> _gameRecords;

        enum State
        {
            None,
            Playing,
            Finished
        }
        State _state;

        public bool IsFinished => _state == State.Finished;

        private void Awake()
        {
            _state = State.None;
        }

        private void PlayNext()
        {
            if (_gameRecords.Any())
            {
                _gameRecordPlayer.Play(_gameRecords.Dequeue());
                return;
            }

            _state = State.Finished;
        }

        public void Play(IEnumerable<GameRecord> gameRecords)
        {
            _gameRecords = new Queue<GameRecord>(gameRecords);
            _state = State.Playing;
            PlayNext();
        }

        private void Update()
        {
            // Polling is only done in the Playing state, so nothing happens before Play is called
            // or after everything has finished.
            if (_state == State.Playing && _gameRecordPlayer.IsFinished)
            {
                PlayNext();
            }
        }
    }
}
