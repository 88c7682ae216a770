/*
 * Runs the final-room intro cinematic. Awake hides the target object and a global UI, then waits
 * for the level change. When it fires, the object is shown, heroes are hidden and the timeline
 * plays. Update watches for the timeline reaching its duration and calls OnStopped, which restores
 * heroes, applies the finish activer, destroys the listed objects, shows the UI again and removes
 * this component. Skipping moves the timeline to its end, so the same Update check finishes it.
 */
using UnityEngine;
using UnityEngine.Playables;

public class FinalRoomTimelineManager : MonoBehaviour
{
    [SerializeField] private GameObject _toActivateOnceLevelGenerated;
    [SerializeField] private GameObject[] _toDestroyOneTimelineFinished;
    [SerializeField] private GameObjectsActiver _onCinematicIsFinish;
    [SerializeField] private PlayableDirector _mainTimeline;
    [SerializeField] private PressToSkip _pressToSkip;

    private void Awake()
    {
        _toActivateOnceLevelGenerated.gameObject.SetActive(false);
        Globals.Instance.Game.LevelsManager.OnLevelChanged += OnLevelGenerated;
        Globals.Instance.CurrentLevel.GlobalGameUIs.HideGlobalUI("LastLevelBossIntro", 100);
        _pressToSkip.OnSkipAsked += OnSkip;
    }

    private void OnDestroy()
    {
        if (Globals.Instance.CurrentLevel)
        {
            Globals.Instance.CurrentLevel.OnLevelGenerated -= OnLevelGenerated;
        }

        Globals.Instance.Game.LevelsManager.OnLevelChanged -= OnLevelGenerated;

        if (_mainTimeline)
        {
            _mainTimeline.stopped -= OnStopped;
        }

        if (_pressToSkip)
        {
            _pressToSkip.OnSkipAsked -= OnSkip;
        }
    }

    private void OnLevelGenerated()
    {
        _toActivateOnceLevelGenerated.gameObject.SetActive(true);
        
        foreach (Hero hero in Globals.Instance.GetHeroes(true))
        {
            hero.gameObject.SetActive(false);
        }
        
        _mainTimeline.Play();
    }

    private void OnStopped(PlayableDirector a)
    {
        foreach (Hero hero in Globals.Instance.GetHeroes(true))
        {
            hero.gameObject.SetActive(true);
        }
        
        _onCinematicIsFinish.Apply();

        foreach (GameObject nonNecessaryGo in _toDestroyOneTimelineFinished)
        {
            GameObjectFactory.Destroy(nonNecessaryGo);
        }

        Globals.Instance.CurrentLevel.GlobalGameUIs.ShowGlobalUI("LastLevelBossIntro");

        GameObjectFactory.Destroy(this);
    }

    private void OnSkip()
    {
        // On the next Update, time >= duration holds and the cinematic finishes as if it had
        // played out.
        _mainTimeline.time = _mainTimeline.duration;
    }

    private void Update()
    {
        // The active check keeps this from firing before the level change has started the
        // timeline.
        if (this._toActivateOnceLevelGenerated.gameObject.activeSelf && this._mainTimeline.time >= this._mainTimeline.duration)
        {
            this.OnStopped(this._mainTimeline);
        }
    }
}
