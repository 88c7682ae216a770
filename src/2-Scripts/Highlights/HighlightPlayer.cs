/*
 * Shows itself and plays, through a multi-record player, the game records of all highlights kept
 * by a HighlightManager. Playback counts as finished when the player ends or when skipping was
 * asked for.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameRecorders;
using NaughtyAttributes;
using UnityEngine;
namespace Highlights
{
    public class HighlightPlayer : MonoBehaviour
    {
        [SerializeField]
        MultipleGameRecordPlayer _gameRecordPlayer;
        [SerializeField]
        PressToSkip _pressToSkip;

        bool _skipped;

        /// <summary>
        /// Polled by the caller to know when to move on.
        /// </summary>
        public bool IsFinished => _gameRecordPlayer.IsFinished || _skipped;

        public void Enable(HighlightManager highlightManager)
        {
            gameObject.SetActive(true);
            List<GameRecord> gameRecords = highlightManager.GetHighlights().Select(h => h.GameRecord).ToList();
            _gameRecordPlayer.Play(gameRecords);
            _pressToSkip.OnSkipAsked += () => {
                _skipped = true;
            };
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
