/*
 * Keeps a room UI in step with an objective room by subscribing to its events. The start sets a
 * title and subtitle chosen by room type, and each wait change shows per-hero ready or not-ready
 * texts. Wave rooms swap in wave and next-wave titles, success hands the room's chests to the
 * player info setters, and the finish shows a completed or failed title. While the room is
 * started, Update rewrites the time and enemy-count parameters of the shown strings each frame.
 * SetObjectiveRoom first removes every handler from the previous room, the wave ones included.
 */
using System.Linq;
using ObjectiveRooms;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public class ObjectiveRoomUISetter : MonoBehaviour
{
    [SerializeField] private DefaultRoomUI _roomUI;
    [SerializeField] private AmeliorationChestPlayerInfoSetter[] _ameliorationChestPlayerInfoSetters;
    [SerializeField] private ObjectiveRoom _objectiveRoom;
    /// <summary>
    /// Maps the fraction TimeLeft / MaxTime to the title color.
    /// </summary>
    [SerializeField] private Gradient _timeGradient;

    protected void Awake()
    {
        SetObjectiveRoom(_objectiveRoom);
    }

    private void UnsubFromCurrentObjectiveRoom()
    {
        if (_objectiveRoom)
        {
            _objectiveRoom.OnStarted -= OnStarted;
            _objectiveRoom.OnWaitChanged -= OnWaited;
            _objectiveRoom.OnSucceed -= OnSucceed;
            _objectiveRoom.OnFinished -= OnFinished;

            // The type test mirrors the subscription, so wave handlers are removed only from rooms
            // that had them added.
            if (_objectiveRoom is WaveRoom waveRoom)
            {
                waveRoom.OnWavePaused -= OnWavePaused;
                waveRoom.OnWaveStarted -= OnWaveStarted;
            }
        }
    }

    public void SetObjectiveRoom(ObjectiveRoom objectiveRoom)
    {
        UnsubFromCurrentObjectiveRoom();

        _objectiveRoom = objectiveRoom;
        if (_objectiveRoom)
        {
            _objectiveRoom.OnStarted += OnStarted;
            _objectiveRoom.OnWaitChanged += OnWaited;
            _objectiveRoom.OnSucceed += OnSucceed;
            _objectiveRoom.OnFinished += OnFinished;
            if (_objectiveRoom is WaveRoom waveRoom)
            {
                waveRoom.OnWavePaused += OnWavePaused;
                waveRoom.OnWaveStarted += OnWaveStarted;
            }
        }

        // Resets the title to the bonus room title and clears the subtitle whenever a room is set,
        // including from Awake.
        _roomUI.SetTitle(new LocalizedString("Default", "BONUS_ROOM_TITLE"));
        _roomUI.SetSubTitle(null);
    }

    protected void OnDestroy()
    {
        UnsubFromCurrentObjectiveRoom();
    }

    private void OnWavePaused(WaveRoom waveRoom)
    {
        LocalizedString localizedString =
            new LocalizedString("Objective Room", "NEXT_WAVE_TIME");
        // Parameters are filled before SetTitle, using the pause time left while the wave room is
        // paused.
        UpdateStartedLocalizedStringParameters(localizedString, _roomUI.GetSubTitleLocalizedString());
        _roomUI.SetTitle(localizedString);
    }
    
    private void OnWaveStarted(WaveRoom waveRoom)
    {
        LocalizedString localizedString =
            new LocalizedString("Objective Room", "CURRENT_WAVE");
        // CurrentWave is shown plus one; for example, CurrentWave 0 with WaveCount 5 is displayed
        // as wave 1 of 5.
        localizedString.AddOrSetParameter("currentWave", waveRoom.CurrentWave + 1);
        localizedString.AddOrSetParameter("totalWave", waveRoom.WaveCount);
        _roomUI.SetTitle(localizedString);
    }

    private void OnSucceed()
    {
        // Setters and chests are paired by position: setter i receives Chests[i], and setters
        // whose chest is null are skipped.
        int index = 0;
        foreach (AmeliorationChestPlayerInfoSetter ameliorationChestPlayerInfoSetter in _ameliorationChestPlayerInfoSetters)
        {
            AmeliorationChest chest = _objectiveRoom.Chests[index];
            if (chest)
            {
                // The room UI is assigned before SetChest because the setter's handlers can run
                // inside SetChest and need a tooltip keeper to write to.
                ameliorationChestPlayerInfoSetter.SetRoomUI(_roomUI);
                ameliorationChestPlayerInfoSetter.gameObject.SetActive(true);
                ameliorationChestPlayerInfoSetter.SetChest(chest);
            }

            index++;
        }
    }

    private void OnFinished()
    {
        // The title changes only when the room reports itself finished; the subtitle is cleared in
        // either case.
        if (_objectiveRoom.IsFinished)
        {
            if (_objectiveRoom.FinishedWithSuccess)
            {
                _roomUI.SetTitle(new LocalizedString("Objective Room", "COMPLETED"));
                _roomUI.SetTitleColor(ColorPalette.OK);
            }
            else
            {
                _roomUI.SetTitle(new LocalizedString("Objective Room", "FAILED"));
                _roomUI.SetTitleColor(ColorPalette.NotOK);
            }
        }
        _roomUI.SetSubTitle(null);
    }

    private void OnWaited()
    {
        // Only living heroes get a ready or not-ready text, chosen by whether they are in the
        // room's ready list.
        foreach (Hero hero in Globals.Instance.GetAliveHeroes())
        {
            LocalizedString localizedString;
            if (_objectiveRoom.GetHeroesReady().Contains(hero))
            {
                localizedString = LocalizedStringDictionary.LocalizedStringReady;
            }
            else
            {
                localizedString = LocalizedStringDictionary.LocalizedStringNotReady;
            }
            _roomUI.InGameHeroTooltipKeeper.SetTextForHero(hero, localizedString);
        }
    }

    private void OnStarted()
    {
        // Clears every hero's text, dead heroes included, when the objective starts.
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            _roomUI.InGameHeroTooltipKeeper.ResetHero(hero);
        }

        // Wave rooms return here because their titles come from the wave start and pause handlers
        // instead.
        if (_objectiveRoom is WaveRoom)
        {
            return;
        }
        
        // Each may stay null: the title is only set for timed rooms, and the subtitle only for
        // miniboss and kill-all rooms.
        LocalizedString title = null, subtitle = null;
        if (_objectiveRoom is IObjectiveRoomWithTime)
        {
            title = new LocalizedString("Objective Room", "TIME_LEFT");
        }
        if (_objectiveRoom is MinibossRoom)
        {
            subtitle = new LocalizedString("Objective Room", "KILL_MINIBOSS");
        }
        else if (_objectiveRoom is KillAllRoom)
        {
            subtitle = new LocalizedString("Objective Room", "ENEMY_LEFT");
        }

        UpdateStartedLocalizedStringParameters(title, subtitle);
        _roomUI.SetTitle(title);
        _roomUI.SetSubTitle(subtitle);
    }

    private void UpdateStartedLocalizedStringParameters(LocalizedString title, LocalizedString subtitle)
    {
        if (_objectiveRoom is IObjectiveRoomWithTime objWithTime)
        {
            if (objWithTime.TimeLeft != null)
            {
                // t is the fraction of time left, so 15 of 60 seconds gives 0.25 for the gradient;
                // the shown time is rounded up, so 14.2 seconds displays as 15.
                float t = objWithTime.TimeLeft.Value / objWithTime.MaxTime;
                _roomUI.SetTitleColor(_timeGradient.Evaluate(t));
                title.AddOrSetParameter("time", Mathf.CeilToInt(objWithTime.TimeLeft.Value));
            }
            else
            {
                // A timed room whose TimeLeft is null shows zero.
                title.AddOrSetParameter("time", 0f);
            }
        }

        // This runs after the timed branch, so a paused wave room's pause countdown sets the time
        // parameter last.
        if (_objectiveRoom is WaveRoom w && w.IsInPause)
        {
            title.AddOrSetParameter("time", Mathf.CeilToInt(w.PauseTimeLeft));
        }
        
        if (_objectiveRoom is KillAllRoom killAllRoom)
        {
            subtitle.AddOrSetParameter("count", killAllRoom.AliveEnemiesCount);
        }
    }

    protected void Update()
    {
        // Refreshes parameters on the strings already displayed, so the time and count change each
        // frame without new strings being built.
        if (_objectiveRoom.IsStarted)
        {
            UpdateStartedLocalizedStringParameters(_roomUI.GetTitleLocalizedString(), _roomUI.GetSubTitleLocalizedString());
        }
    }
}
