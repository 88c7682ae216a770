/*
 * Runs a game as a repeating round of phases: Play, then Status, Highlights, Debrief and
 * PointsToCrystals. Start steps from None into Play. Each frame, Update polls whether the current
 * phase's component reports it is finished, and if so calls GoToNextState. SetState first shuts
 * down the phase being left and then sets up the new one. When the step wraps back to None,
 * progress and crystals are saved. Then either the game-over scene is shown, or a new Play round
 * starts on the next level.
 */
using System;
using UnityEngine;
using GlobalGameStats;

public class Game : MonoBehaviour
{
    public LevelsManager LevelsManager => _levelsManager;
    public event Action OnDefeat;
    private enum State
    {
        None,
        Play,
        Status,
        Highlights,
        Debrief,
        PointsToCrystals,
    }
    [SerializeField, ReadOnlyField] private State _state;
    [SerializeField] private DefeatContinueUI _defeatContinueUI;
    [SerializeField] private LevelsManager _levelsManager;
    /// <summary>
    /// This is a property, not a stored field, so it is read again from the level that is current
    /// each time it is used. The Debrief phase therefore always uses the debrief room of the level
    /// just played.
    /// </summary>
    [SerializeField] private DebriefHandler _debriefHandler => _levelsManager.CurrentLevel.DebriefRoom;
    [SerializeField] private GameDoneStateScreen _gameDoneStateScreen;
    [SerializeField] private Highlights.HighlightPlayer _highlightPlayer;
    [SerializeField] private PointToCrystalsScene _pointsToCrystalsScene;
    
    [SerializeField] private GameOverScene _gameOverScene;

    private void Start()
    {
        // Starting from None makes GoToNextState step forward to Play. None has no case in either
        // switch of SetState.
        _state = State.None;
        GoToNextState();

        GlobalGameStatsInstancier.Instance?.RegisterGameStarted();
    }

    private void SetState(State state)
    {
        Debug.Log($"SetState '{_state}' to '{state}'...");
        // Tears down the phase being left. Leaving Play does nothing, so the level stays visible
        // behind the Status screen. It is switched off only when Status ends, and switched back on
        // when Play is entered.
        switch(_state)
        {
            case State.Status:
                _gameDoneStateScreen.Disable();
                _levelsManager.Disable();
                _levelsManager.gameObject.SetActive(false);
                break;
            case State.Highlights:
                _highlightPlayer.Disable();
                break;
            case State.Debrief:
                _debriefHandler.Disable();
                break;
            case State.PointsToCrystals:
                _pointsToCrystalsScene.Disable();
                break;
            case State.Play:
            default:
                break;
        }

        _state = state;

        switch (_state)
        {
            case State.Play:
                _levelsManager.gameObject.SetActive(true);
                // The first round builds the level manager. Later rounds reuse it and only create
                // the next level.
                if (!_levelsManager.IsInitialized)
                {
                    _levelsManager.Initialize();
                }
                else
                {
                    _levelsManager.InstanciateNextLevel();
                }
                break;
            case State.Status:
                GameDoneStateStateKind kind;
                // Timeout is checked first, so a round that runs out of time after all heroes died
                // is reported as DefeatTimesUp, not Defeat.
                if (_levelsManager.Timeout)
                {
                    kind = GameDoneStateStateKind.DefeatTimesUp;
                }
                else if (_levelsManager.AllHeroesDied || _levelsManager.PlayerSurrender)
                {
                    kind = GameDoneStateStateKind.Defeat;
                }
                else
                {
                    kind = GameDoneStateStateKind.Victory;
                }

                if(kind.IsDefeat())
                {
                    // Defeat listeners are told before the status screen is shown.
                    OnDefeat?.Invoke();
                }
                _gameDoneStateScreen.Enable(kind);
                break;
            case State.Highlights:
                _highlightPlayer.Enable(_levelsManager.HighlightManager);
                break;
            case State.Debrief:
                _debriefHandler.Enable();
                break;
            case State.PointsToCrystals:
                _pointsToCrystalsScene.Enable();
                break;
        }
    }

    private void GoToNextState()
    {
        // GetEnumValueLoop(1) gives the phase that follows the current one. Getting None back
        // means one full round is over.
        var state = _state.GetEnumValueLoop(1);
        if(state == State.None)
        {
            // Both saved values are written inside one lock scope, and the using block releases
            // the lock.
            using (SavedInfo.Instance.GetSaveLock())
            {
                SavedInfo.Instance.SetLastFinishedLevelIndexIfBetter(_levelsManager.CurrentLevelIndex);
                SavedInfo.Instance.AddCrystals(Globals.Instance.TotalPointsToCrystals(true));
            }

            // Deactivating this object stops Update, so no phase logic runs while the game-over
            // scene is up.
            if (_levelsManager.IsFinished)
            {
                gameObject.SetActive(false);
                _gameOverScene.Enable(_levelsManager.NoMoreLevels);
            }
            else // loop
            {
                SetState(State.Play);
            }
        }
        else
        {
            SetState(state);
        }
    }

    private void Update()
    {
        switch(_state)
        {
            case State.Play:
                // While every hero is dead and a continue is left, only the continue UI is shown,
                // every frame, and level completion is not checked.
                if (_levelsManager.AllHeroesDied && Globals.Instance.ContinuesManager.HaveContinueAvailable())
                {
                    _defeatContinueUI.gameObject.SetActive(true);
                }
                else if (_levelsManager.IsLevelFinished || _levelsManager.IsFinished)
                {
                    // The level time is validated before leaving Play, ahead of the save step that
                    // the wrap to None may reach.
                    Globals.Instance.GameTime.ValidateLevelTime();
                    GoToNextState();
                }
                break;
            case State.Status:
                if (_gameDoneStateScreen.IsFinished)
                {
                    GoToNextState();
                }
                break;
            case State.Highlights:
                if (_highlightPlayer.IsFinished)
                {
                    GoToNextState();
                }
                break;
            case State.Debrief:
                if (_debriefHandler.IsFinished)
                {
                    GoToNextState();
                }
                break;
            case State.PointsToCrystals:
                if(_pointsToCrystalsScene.IsFinished)
                {
                    GoToNextState();
                }    
                break;
        }
    }
}
