/*
 * Lets a skip request jump a timeline to its end. The skip prompt stays enabled only while the
 * timeline is playing and not yet finished.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CinematicTimelineSkipper : MonoBehaviour
{
    [SerializeField] private PressToSkip _pressToSkip;
    [SerializeField] private PlayableDirector _timeline;
    private void OnEnable()
    {
        _pressToSkip.OnSkipAsked += OnSkipAsked;
    }

    private void OnDisable()
    {
        _pressToSkip.OnSkipAsked -= OnSkipAsked;
    }

    private void OnSkipAsked()
    {
        // Jumping to the duration makes the check in Update turn the prompt off.
        _timeline.time = _timeline.duration;
    }


    private void Update()
    {
        bool wantedValue = _timeline.state == PlayState.Playing && _timeline.time < _timeline.duration;
        if(wantedValue != _pressToSkip.enabled)
        {
            _pressToSkip.enabled = wantedValue;
        }
    }
}
