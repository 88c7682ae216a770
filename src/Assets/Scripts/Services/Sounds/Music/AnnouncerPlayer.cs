/*
 * Plays announcer voice lines through one AudioSource, picking the AnnouncerSoundData whose
 * VoiceLocale matches the current setting. Each public play method returns silently when no data
 * matches; otherwise it passes one clip to Play, which refreshes the volume and starts the source.
 * Duration getters report clip lengths, returning 0 (or null for the best-player line) without
 * data. Playback also stops whenever the Globals instance changes, and the line pauses or plays
 * again as that instance's TimeScaler goes to or leaves zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnnouncerPlayer : MonoBehaviour
{
    /// <summary>
    /// One entry per voice locale; if two share a locale, FirstOrDefault uses the earlier one.
    /// </summary>
    [SerializeField]
    private List<AnnouncerSoundData> _announcers;

    [SerializeField]
    private AudioSource _source;

    /// <summary>
    /// Set when a time scale of 0 interrupted a playing line, so the next nonzero scale plays it
    /// again.
    /// </summary>
    private bool _wasPlaying;

    /// <summary>
    /// Looked up on every read, so a locale change takes effect on the next call without any event.
    /// </summary>
    public AnnouncerSoundData CurrentAnnouncerSoundData => _announcers.FirstOrDefault(a => a.VoiceLocale == GlobalSettings.VoiceLocale);

    void Awake()
    {
        // Handles a Globals instance that already exists, before subscribing for later ones.
        if (Globals.Instance)
            OnGlobalsInstanceChanged();

        Globals.OnInstanceChanged += OnGlobalsInstanceChanged;

        // Volume is applied now and again on each announcer volume change; Play also reapplies it.
        UpdateSourceVolume();
        GlobalSettings.OnAnnouncerVolumeChanged += OnAnnouncerVolumeChanged;
    }

    void OnDestroy()
    {
        Globals.OnInstanceChanged -= OnGlobalsInstanceChanged;
        GlobalSettings.OnAnnouncerVolumeChanged -= OnAnnouncerVolumeChanged;
    }

    void OnGlobalsInstanceChanged()
    {
        // Any current line is cut and pause tracking reset before the new instance's TimeScaler is
        // hooked.
        _source.Stop();
        _source.clip = null;
        _wasPlaying = false;
        _pauseOnPause = true;

        // Both Globals.Instance and its TimeScaler may be missing; then no pause handling happens
        // until the next instance.
        if (Globals.Instance && Globals.Instance.TimeScaler)
        {
            Globals.Instance.TimeScaler.OnTimeScaleChange += OnTimeScaleChanged;
        }
    }

    private void OnTimeScaleChanged(float v)
    {
        // A time scale of 0 pauses a playing line only if it was started with pauseOnPause;
        // otherwise the line keeps playing and nothing is replayed later.
        if (v == 0)
        {
            if (_source.isPlaying && _pauseOnPause)
            {
                _wasPlaying = true;
                _source.Pause();
            }
            else
                _wasPlaying = false;
        }
        else
        {
            // Any nonzero scale plays an interrupted line once and clears the flag, so later scale
            // changes don't replay it.
            if (_wasPlaying)
            {
                _source.Play();
            }

            _wasPlaying = false;
        }
    }

    void UpdateSourceVolume()
    {
        // Without matching data, the source keeps its previous volume.
        if (!CurrentAnnouncerSoundData)
            return;
        // For example, data volume 0.8, announcer 0.5 and master 1 give 0.4.
        _source.volume = CurrentAnnouncerSoundData.Volume * GlobalSettings.AnnouncerVolume * GlobalSettings.AllVolume;
    }

    void OnAnnouncerVolumeChanged(float obj)
    {
        UpdateSourceVolume();
    }

    void Play(AudioClip audioClip, bool pauseOnPause = true)
    {
        // Null clips are ignored, so unassigned entries in the data asset play nothing and leave
        // the current line running.
        if (audioClip == null)
            return;

        UpdateSourceVolume();
        _source.clip = audioClip;

        _source.Play();
        // Set after Play, so the flag applies to this line until another Play replaces it.
        _pauseOnPause = pauseOnPause;
    }

    public void Stop()
    {
        _source.Stop();
    }

    /// <summary>
    /// Whether a time scale of 0 pauses the current line; reset to true on each Globals change.
    /// </summary>
    bool _pauseOnPause = true;

    public void PlayGunAndDraguns()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.GunAndDraguns);
    }
    /// <summary>
    /// index must fall within the Difficulty array; an out-of-range value throws.
    /// </summary>
    public void PlayDifficulty(int index)
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Difficulty[index]);
    }
    /// <summary>
    /// bossIndex indexes Bosses under the same bounds rule.
    /// </summary>
    public void PlayBossLevel(int bossIndex)
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Bosses[bossIndex]);
    }
    public void PlayBossDefeated()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.BossDefeated);
    }
    /// <summary>
    /// The continue line is the only one here played with pauseOnPause false, so it keeps playing
    /// at a time scale of 0.
    /// </summary>
    public void PlayContinue()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Continue, false);
    }
    public void PlayVictory()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Victory);
    }
    public void PlayDefeat()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Defeat);
    }
    public void PlaySurvive()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Survive);
    }
    public void PlayKillThemAll()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.KillThemAll);
    }
    public void PlayWaves()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Waves);
    }
    public void PlayMiniboss()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Miniboss);
    }
    public void PlaySucceed()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Succeed);
    }
    public void PlayFailCoward()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.FailCoward);
    }
    public void PlayFailTimeout()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.FailTimeout);
    }
    public void PlayTheBestPlayerIs()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.TheBestPlayerIs);
    }
    /// <summary>
    /// Maps a zero-based player index to its numbered clip: 0 plays Player1 and 3 plays Player4;
    /// other values log an error and play nothing.
    /// </summary>
    public void PlayPlayerX(int playerIndex)
    {
        switch(playerIndex)
        {
            case 0:
                PlayPlayer1();
                break;
            case 1:
                PlayPlayer2();
                break;
            case 2:
                PlayPlayer3();
                break;
            case 3:
                PlayPlayer4();
                break;
            default:
                Debug.LogError($"Unknown anouncer for player {playerIndex}");
                break;
        }
    }

    public void PlayPlayer1()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Player1);
    }
    public void PlayPlayer2()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Player2);
    }
    public void PlayPlayer3()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Player3);
    }
    public void PlayPlayer4()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Player4);
    }


    public void PlayAnnouncerSelected()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.Selected);
    }

    internal void PlayPressStart()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.PressStart);
    }

    /// <summary>
    /// Returns early on an empty AfterPressStart array; otherwise it plays the clip that
    /// TakeOneRandom returns.
    /// </summary>
    internal void PlayAfterPressStart()
    {
        if (!CurrentAnnouncerSoundData || !CurrentAnnouncerSoundData.AfterPressStart.Any())
            return;
        Play(CurrentAnnouncerSoundData.AfterPressStart.TakeOneRandom());
    }

    public void PlayTrappedChest()
    {
        if (!CurrentAnnouncerSoundData)
            return;
        Play(CurrentAnnouncerSoundData.TrappedChest);
    }

    /// <summary>
    /// Duration getters return the clip length in seconds, or 0 when no data matches the voice
    /// locale.
    /// </summary>
    public float GetTrappedChestSoundDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.TrappedChest.length;
    }

    public float GetVictoryDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Victory.length;
    }     
    
    public float GetDefeatDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Defeat.length;
    }

    internal float GetWavesDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Waves.length;
    }

    internal float GetSurviveDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Survive.length;
    }
    internal float GetKillThemAllDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.KillThemAll.length;
    }
    internal float GetMinibossDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Miniboss.length;
    }
    internal float GetSucceedDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Succeed.length;
    }
    internal float GetFailTimeoutDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.FailTimeout.length;
    }
    internal float GetFailCowardDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.FailCoward.length;
    }

    /// <summary>
    /// level indexes Bosses the same way PlayBossLevel does.
    /// </summary>
    public float GetPlayBossLevelDuration(int level)
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        return CurrentAnnouncerSoundData.Bosses[level].length;
    }

    /// <summary>
    /// Returns null rather than 0 when no data matches.
    /// </summary>
    public float? GetBestPlayerIsDuration()
    {
        if (!CurrentAnnouncerSoundData)
            return null;

        return CurrentAnnouncerSoundData.TheBestPlayerIs.length;
    }

    /// <summary>
    /// Uses the same index mapping as PlayPlayerX; unknown indices log an error and return 0.
    /// </summary>
    public float GetBestPlayerXDuration(int playerIndex)
    {
        if (!CurrentAnnouncerSoundData)
            return 0;

        switch (playerIndex)
        {
            case 0:
                return CurrentAnnouncerSoundData.Player1.length;

            case 1:
                return CurrentAnnouncerSoundData.Player2.length;

            case 2:
                return CurrentAnnouncerSoundData.Player3.length;

            case 3:
                return CurrentAnnouncerSoundData.Player4.length;

            default:
                Debug.LogError($"Unknown anouncer for player {playerIndex}");
                return 0;
        }
    }
}
