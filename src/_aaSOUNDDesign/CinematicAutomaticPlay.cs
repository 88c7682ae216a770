/*
 * Plays a timeline as soon as it wakes the first time in the running game, and on every later wake
 * only after a delay.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CinematicAutomaticPlay : MonoBehaviour
{
    [SerializeField] private PlayableDirector _timeline;
    [SerializeField] private float _timeBeforeAutomaticPlayIfAlreadyPlayed = 10;
    /// <summary>
    /// Static, so it keeps its value across scene reloads for the life of the process.
    /// </summary>
    private static bool _alreadyPlayed;

    private void Awake()
    {
        if (_alreadyPlayed)
        {
            this.StartCoroutineDoAfterXSec(_timeBeforeAutomaticPlayIfAlreadyPlayed, () => _timeline.Play());
        }
        else
        {
            _timeline.Play();
            _alreadyPlayed = true;
        }
    }
}
