/*
 * Keeps a stack-like list of requested music clips and plays the most recently added one on a
 * single AudioSource. The queue methods append a clip and start it at once. Dequeue removes a clip
 * and, if it was playing, falls back to the last remaining entry or stops. Volume is recomputed
 * from global settings and a per-clip multiplier on every play and whenever the music volume
 * changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource _source;

    /// <summary>
    /// The last entry is the clip most recently started; QueuePlay does not check for duplicates,
    /// so a clip can appear more than once.
    /// </summary>
    [SerializeField, ReadOnlyField] private List<AudioClip> _clipQueue;

    [SerializeField] private float _volumeRatio = 1f;


    private void Awake()
    {
        _clipQueue = new List<AudioClip>();

        SetVolumeUpToDate();
        GlobalSettings.OnMusicVolumeChanged += OnVolumeChanged;
    }

    private void OnDestroy()
    {
        GlobalSettings.OnMusicVolumeChanged -= OnVolumeChanged;
    }

    /// <summary>
    /// Volume is ratio × music × master × per-clip multiplier, e.g. 0.8 × 0.5 × 1 × 1 = 0.4; the
    /// multiplier stays 1 when there is no clip or no GlobalSounds instance.
    /// </summary>
    private void SetVolumeUpToDate()
    {
        float multiplierOfClip = 1f;
        if (_source.clip && GlobalSounds.Instance)
        {
            multiplierOfClip = GlobalSounds.Instance.Volumes.GetVolumeForClip(_source.clip, 1);
        }

        _source.volume = _volumeRatio * GlobalSettings.MusicVolume * GlobalSettings.AllVolume * multiplierOfClip;
    }

    private void OnVolumeChanged(float volume)
    {
        SetVolumeUpToDate();
    }

    private void Play(AudioClip audioClip, bool loop = true)
    {
        Debug.Log("Play: " + (audioClip ? audioClip.name : "NONE"));

        _source.clip = audioClip;
        _source.loop = loop;

        SetVolumeUpToDate();

        _source.Play();
    }

    private AudioClip GetPlayingClip()
    {
        if (!_source) return null;
        // A paused or finished clip counts as not playing, so QueuePlayIfDifferent will push it
        // again.
        if (!_source.isPlaying) return null;
        return _source.clip;
    }

    private bool IsPlayingClip(AudioClip audioClip)
    {
        return audioClip == GetPlayingClip();
    }

    public bool QueuePlayIfDifferent(AudioClip audioClip, bool loop = true)
    {
        Debug.Log("Queue if different: " + (GetPlayingClip()?.name ?? "NONE") + " --> " + (audioClip ? audioClip.name : "NONE"));

        if (IsPlayingClip(audioClip))
        {
            return false;
        }
        QueuePlay(audioClip, loop);
        return true;
    }

    public void QueuePlay(AudioClip audioClip, bool loop = true)
    {
        _clipQueue.Add(audioClip);
        Play(audioClip, loop);
    }

    public void Dequeue(AudioClip audioClip)
    {
        // List.Remove drops only the first matching entry.
        _clipQueue.Remove(audioClip);

        if (IsPlayingClip(audioClip))
        {
            // The fallback always loops, whatever loop flag the entry was queued with.
            if (_clipQueue.Any())
            {
                // Replay last clip
                Play(_clipQueue.Last(), loop: true);
            }
            else
            {
                _source.Stop();
                _source.clip = null;
            }

            // Audio data is unloaded only when the removed clip was the one playing.
            audioClip.UnloadAudioData();
        }
    }

    public bool ReplacePlayIfDifferent(AudioClip audioClip, bool loop = true)
    {
        if (IsPlayingClip(audioClip))
        {
            return false;
        }
        ReplacePlay(audioClip, loop);
        return true;
    }

    public void ReplacePlay(AudioClip audioClip, bool loop = true)
    {
        // Clearing first leaves this clip as the only entry, so a later Dequeue of it stops the
        // music.
        _clipQueue.Clear();
        _clipQueue.Add(audioClip);
        Play(audioClip, loop);
    }

    public void Stop()
    {
        _clipQueue.Clear();
        _source.Stop();
    }
}
