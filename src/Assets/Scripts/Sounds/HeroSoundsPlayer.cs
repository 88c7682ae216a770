/*
 * Plays a hero's localized voice lines. HeroSoundsData assets hold one clip array per game event
 * plus a volume, and HeroSoundsPlayer picks the asset for the current voice locale and draws one
 * random clip from the array for the event. Every per-event method, including the enum-driven Play
 * dispatcher, goes through the array overload of PlayClip. That overload plays the clip at once or
 * schedules it after a delay. The clip overload then checks volume settings, other speaking
 * heroes, this source being busy and a 30-second gap before it starts the clip, records the time
 * and raises OnClipPlayed.
 */
using AYellowpaper.SerializedCollections;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HeroSounds", menuName = "ScriptableObjects/HeroSounds")]
public class HeroSoundsData : ScriptableObject
{
    /// <summary>
    /// Passed to PlayVoice with every clip taken from this asset.
    /// </summary>
    public float Volume = 1;

    // List all sounds in expected orders :
    public AudioClip[] Selected;
    public AudioClip[] Unselected;
    public AudioClip[] Locked;
    public AudioClip[] Start;
    public AudioClip[] Die;
    public AudioClip[] StartResuscitate;
    public AudioClip[] EndResuscitate;
    public AudioClip[] BackToLife;
    public AudioClip[] StartBoss;
    public AudioClip[] DefeatBoss;
    public AudioClip[] StartObjectiveRoom;
    public AudioClip[] WinObjectiveRoom;
    public AudioClip[] LoseObjectiveRoom;
    public AudioClip[] Win;
    public AudioClip[] Lose;
    public AudioClip[] WaveTriggered;
    public AudioClip[] WaveFinished;
    public AudioClip[] GotCrown;
    public AudioClip[] LoseCrown;
    public AudioClip[] BestRankedPlayer;
    public AudioClip[] TookUpgrade;
    public AudioClip[] OpenPowerChest;
    public AudioClip[] PowerHeal;
    public AudioClip[] PowerFence;
    public AudioClip[] PowerTurret;
    public AudioClip[] PowerDecoy;
    public AudioClip[] FindHiddenRoom;

    /// <summary>
    /// Yields every clip of every array, array by array, in the same order the fields are declared,
    /// so a caller can walk the whole set without naming each event.
    /// </summary>
    public IEnumerable<AudioClip> GetAll()
    {
        foreach (var c in Selected) yield return c; ;
        foreach (var c in Unselected) yield return c; ;
        foreach (var c in Locked) yield return c; ;
        foreach (var c in Start) yield return c; ;
        foreach (var c in Die) yield return c; ;
        foreach (var c in StartResuscitate) yield return c; ;
        foreach (var c in EndResuscitate) yield return c; ;
        foreach (var c in BackToLife) yield return c; ;
        foreach (var c in StartBoss) yield return c; ;
        foreach (var c in DefeatBoss) yield return c; ;
        foreach (var c in StartObjectiveRoom) yield return c; ;
        foreach (var c in WinObjectiveRoom) yield return c; ;
        foreach (var c in LoseObjectiveRoom) yield return c; ;
        foreach (var c in Win) yield return c; ;
        foreach (var c in Lose) yield return c; ;
        foreach (var c in WaveTriggered) yield return c; ;
        foreach (var c in WaveFinished) yield return c; ;
        foreach (var c in GotCrown) yield return c; ;
        foreach (var c in LoseCrown) yield return c; ;
        foreach (var c in BestRankedPlayer) yield return c; ;
        foreach (var c in TookUpgrade) yield return c; ;
        foreach (var c in OpenPowerChest) yield return c; ;
        foreach (var c in PowerHeal) yield return c; ;
        foreach (var c in PowerFence) yield return c; ;
        foreach (var c in PowerTurret) yield return c; ;
        foreach (var c in PowerDecoy) yield return c; ;
        foreach (var c in FindHiddenRoom) yield return c; ;
    }
}

public class HeroSoundsPlayer : MonoBehaviour
{
    [SerializeField] AudioSourceWrapper _source;

    /// <summary>
    /// One HeroSoundsData per voice locale; the English entry is the fallback.
    /// </summary>
    [SerializeField] private SerializedDictionary<VoiceLocale, HeroSoundsData> _allSounds;

    /// <summary>
    /// Time.time when PlayClip last started a clip on _source; the gap check measures from this
    /// plus the clip length.
    /// </summary>
    private float _lastSoundTime;

    public AudioSourceWrapper AudioSource => _source;
    /// <summary>
    /// Raised only when PlayClip actually starts a clip on _source, not when a call is filtered out
    /// or PlayVoiceOnGlobalsSounds is used.
    /// </summary>
    public event Action<HeroSoundsPlayer, AudioClip> OnClipPlayed;
    /// <summary>
    /// Resolved on every access, so a change of GlobalSettings.VoiceLocale applies to the next
    /// line; a missing locale logs a warning and uses English.
    /// </summary>
    public HeroSoundsData CurrentData
    {
        get
        {
            if (_allSounds.ContainsKey(GlobalSettings.VoiceLocale))
            {
                return _allSounds[GlobalSettings.VoiceLocale];
            }
            Debug.LogWarning(string.Format("Voice not defined for locale {0}", GlobalSettings.VoiceLocale));

            return _allSounds[VoiceLocale.English];
        }
    }

    [Button]
    public void ResetLastSoundTime()
    {
        // With the baseline at time zero, the gap check only blocks while the game is still within
        // the current clip's length plus 30 seconds.
        _lastSoundTime = 0;
    }

    [Button]
    public void StopCurrent()
    {
        _source.Stop();
    }

    public float LastSoundTime => _lastSoundTime;
    public bool IsPlaying => _source.IsPlaying;

    /// <summary>
    /// Checks run in order: both volume settings, other speakers, this source being busy, the
    /// 30-second gap, then the source being active; each flag switches off one of the middle
    /// checks, and a failing check returns silently except the last, which logs.
    /// </summary>
    private void PlayClip(AudioClip clip, bool evenIfPlaying = false, bool waitForDelayBetweenSounds = true, bool evenIfSomeoneElseSpeaking = false)
    {
        // Nothing plays if either the master or the voice volume is zero, and _lastSoundTime stays
        // unchanged, so the gap does not restart.
        if (GlobalSettings.AllVolume == 0 || GlobalSettings.VoicesVolume == 0)
        {
            return;
        }

        if (!evenIfSomeoneElseSpeaking)
        {
            if (Globals.Instance) // and object is not destroyed
            {
                // Only active heroes other than this one count; any of them with a playing source
                // blocks this clip.
                bool isSomeoneElseSpeaking = Globals.Instance.GetAllHeroes().Any(h => h.gameObject.activeInHierarchy && h.HeroSoundsPlayer != this && h.HeroSoundsPlayer.IsPlaying);
                if (isSomeoneElseSpeaking)
                {
                    return;
                }
            }
        }

        if (!evenIfPlaying && _source.IsPlaying)
        {
            return;
        }

        if (waitForDelayBetweenSounds)
        {
            float delayBetweenSounds = 30;
            // The gap runs from the end of the source's current clip: with the last start at 100 s
            // and a 4 s clip, new clips are dropped until Time.time passes 134 s. If the source
            // has no clip yet, the check is skipped.
            if (_source.Clip != null && Time.time - (_lastSoundTime + _source.Clip.length) <= delayBetweenSounds)
            {
                return;
            }
        }

        if (_source.isActiveAndEnabled)
        {
            _source.PlayVoice(clip, CurrentData.Volume);
            OnClipPlayed?.Invoke(this, clip);
            _lastSoundTime = Time.time;
        }
        else
        {
            Debug.LogWarning($"({gameObject.name}) audio source is not active. Can't play '{clip.name}'.");
        }
    }

    /// <summary>
    /// Picks a random clip. It plays the clip now when delayMin is negative (default -1). Otherwise
    /// it schedules the clip on the Globals instance after delayMin seconds, or after a random time
    /// between delayMin and delayMax when delayMax is also non-negative. All checks run at playback
    /// time, so a delayed clip can still be dropped; the picked clip is returned either way.
    /// </summary>
    private AudioClip PlayClip(AudioClip[] clips, float delayMin = -1, float delayMax = -1, bool evenIfPlaying = false, bool waitForDelayBetweenSounds = true, bool evenIfSomeoneElseSpeaking = false)
    {
        AudioClip clip = clips.TakeOneRandom();

        // An event with no usable clip only logs and returns null; nothing is scheduled.
        if (clip == null)
        {
            Debug.Log($"{gameObject.name} Voice clip not defined");
            return null;
        }

        // A zero delay still goes through the coroutine instead of the immediate branch. PlayWin
        // and PlayLose without delay, and the objective-room methods with their default, take this
        // path.
        if (delayMin >= 0)
        {
            float selectedDelay = delayMin;
            if (delayMax >= 0)
            {
                selectedDelay = UnityEngine.Random.Range(delayMin, delayMax);
            }
            // The lambda captures the clip and flags already chosen, so that same clip is tried
            // when the timer fires.
            Globals.Instance.StartCoroutineDoAfterXSec(selectedDelay, () => PlayClip(clip, evenIfPlaying, waitForDelayBetweenSounds, evenIfSomeoneElseSpeaking));
        }
        else
        {
            PlayClip(clip, evenIfPlaying, waitForDelayBetweenSounds, evenIfSomeoneElseSpeaking);
        }

        return clip;
    }

    /// <summary>
    /// Selection ignores other speakers and the gap but still yields to this source being busy;
    /// unselection below also overrides that.
    /// </summary>
    [Button]
    public void PlaySelected() => PlayClip(CurrentData.Selected, evenIfPlaying: false, waitForDelayBetweenSounds: false, evenIfSomeoneElseSpeaking: true);
    [Button]
    public void PlayUnselected() => PlayClip(CurrentData.Unselected, evenIfPlaying: true, waitForDelayBetweenSounds: false, evenIfSomeoneElseSpeaking: true);
    [Button]
    public void PlayStart() => PlayClip(CurrentData.Start, delayMin: 0.5f);
    [Button]
    public void PlayDie() => PlayClip(CurrentData.Die);
    [Button]
    public void PlayStartResuscitate() => PlayClip(CurrentData.StartResuscitate);
    [Button]
    public AudioClip PlayEndResuscitate() => PlayClip(CurrentData.EndResuscitate, waitForDelayBetweenSounds: false);
    [Button]
    public AudioClip PlayBackToLife() => PlayClip(CurrentData.BackToLife, waitForDelayBetweenSounds: false);
    [Button]
    public void PlayStartBoss() => PlayClip(CurrentData.StartBoss, delayMin: 0.5f);
    [Button]
    public void PlayDefeatBoss() => PlayClip(CurrentData.DefeatBoss, delayMin: 1f);
    [Button]
    public void PlayStartObjectiveRoom(float delay = 0f) => PlayClip(CurrentData.StartObjectiveRoom, delayMin: delay);
    [Button]
    public void PlayWinObjectiveRoom(float delay = 0f) => PlayClip(CurrentData.WinObjectiveRoom, delayMin: delay);
    [Button]
    public void PlayLoseObjectiveRoom(float delay = 0f) => PlayClip(CurrentData.LoseObjectiveRoom, delayMin: delay);
    /// <summary>
    /// withDelay chooses a 1 s or 0 s delay; win and lose lines ignore other speakers but still
    /// respect this source and the gap.
    /// </summary>
    [Button]
    public void PlayWin(bool withDelay = false) => PlayClip(CurrentData.Win, withDelay ? 1 : 0, evenIfSomeoneElseSpeaking: true);
    [Button]
    public void PlayLose(bool withDelay = false) => PlayClip(CurrentData.Lose, withDelay ? 1 : 0, evenIfSomeoneElseSpeaking: true);
    [Button]
    public void PlayWaveTriggered() => PlayClip(CurrentData.WaveTriggered);
    [Button]
    public void PlayWaveFinished() => PlayClip(CurrentData.WaveFinished);
    [Button]
    public void PlayGotCrown() => PlayClip(CurrentData.GotCrown, delayMin: 0.25f);
    [Button]
    public void PlayLoseCrown() => PlayClip(CurrentData.LoseCrown, delayMin: 0.25f);
    [Button]
    public void PlayAmeliorationTaken() => PlayClip(CurrentData.TookUpgrade, delayMin: 0.5f);
    [Button]
    public void PlayOpenPowerChest()
    {
        // Random.value lies in [0, 1], so about one call in four plays a line, half a second
        // later.
        float randomValue = UnityEngine.Random.value;
        if (randomValue <= 0.25f) PlayClip(CurrentData.OpenPowerChest, delayMin: 0.5f);
    }
    [Button]
    public void PlayPowerHeal() => PlayClip(CurrentData.PowerHeal);
    [Button]
    public void PlayPowerDecoy() => PlayClip(CurrentData.PowerDecoy);
    [Button]
    public void PlayPowerTurret() => PlayClip(CurrentData.PowerTurret);
    [Button]
    public void PlayPowerFence() => PlayClip(CurrentData.PowerFence);
    [Button]
    public void PlayFindHiddenRoom() => PlayClip(CurrentData.FindHiddenRoom, delayMin: 0.5f);

    /// <summary>
    /// Maps each HeroSoundType to its method with default arguments, so objective-room lines get no
    /// delay and Win and Lose no extra second; an unmapped value throws
    /// NotImplementedEnumException.
    /// </summary>
    public void Play(HeroSoundType heroSoundType)
    {
        switch(heroSoundType)
        {
            case HeroSoundType.Selected: PlaySelected(); break;
            case HeroSoundType.Unselected: PlayUnselected(); break;
            case HeroSoundType.Start: PlayStart(); break;
            case HeroSoundType.Die: PlayDie(); break;
            case HeroSoundType.StartResuscitate: PlayStartResuscitate(); break;
            case HeroSoundType.EndResuscitate: PlayEndResuscitate(); break;
            case HeroSoundType.BackToLife: PlayBackToLife(); break;
            case HeroSoundType.StartBoss: PlayStartBoss(); break;
            case HeroSoundType.DefeatBoss: PlayDefeatBoss(); break;
            case HeroSoundType.StartObjectiveRoom: PlayStartObjectiveRoom(); break;
            case HeroSoundType.WinObjectiveRoom: PlayWinObjectiveRoom(); break;
            case HeroSoundType.LoseObjectiveRoom: PlayLoseObjectiveRoom(); break;
            case HeroSoundType.Win: PlayWin(); break;
            case HeroSoundType.Lose: PlayLose(); break;
            case HeroSoundType.WaveTriggered: PlayWaveTriggered(); break;
            case HeroSoundType.WaveFinished: PlayWaveFinished(); break;
            case HeroSoundType.GotCrown: PlayGotCrown(); break;
            case HeroSoundType.LoseCrown: PlayLoseCrown(); break;
            case HeroSoundType.TookUpgrade: PlayAmeliorationTaken(); break;
            case HeroSoundType.OpenPowerChest: PlayOpenPowerChest(); break;
            case HeroSoundType.PowerHeal: PlayPowerHeal(); break;
            case HeroSoundType.PowerFence: PlayPowerFence(); break;
            case HeroSoundType.PowerTurret: PlayPowerTurret(); break;
            case HeroSoundType.PowerDecoy: PlayPowerDecoy(); break;
            case HeroSoundType.FindHiddenRoom: PlayFindHiddenRoom(); break;
            default: throw new NotImplementedEnumException(heroSoundType);
        }
    }

    /// <summary>
    /// Plays the clip on a pooled source borrowed from the global UI SoundPlayer, placed just in
    /// front of the camera's listener, at the current locale's volume. It skips every check of
    /// PlayClip, leaves _lastSoundTime alone and raises no OnClipPlayed.
    /// </summary>
    public void PlayVoiceOnGlobalsSounds(AudioClip audioClip)
    {
        AudioSourceWrapper audioSource = GlobalSounds.Instance.UISounds.GetAudioSourceToPlay();
        audioSource.transform.position = SoundPlayer.GetImportantSoundPosition();
        audioSource.PlayVoice(audioClip, CurrentData.Volume);
    }
}
