/*
 * Wraps the sibling AudioSource so that every play computes its volume as a product of ratios.
 * Each play announces the clip and the final volume through OnPlay.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceWrapper : MonoBehaviour
{
    [SerializeField]
    [ReadOnlyField]
    private AudioSource _audioSource;
    private float _audioSourceInitialVolume;

    public AudioSource AudioSource { get => _audioSource; }
    public AudioClip Clip { get => _audioSource.clip; }
    public float Time { get => _audioSource.time; }
	public bool IsPlaying { get => _audioSource && _audioSource.isPlaying; }

	public event EventHandler<PlayEventArgs> OnPlay;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // Captures the inspector volume once as the base, because Play overwrites
        // AudioSource.volume on every call.
        _audioSourceInitialVolume = _audioSource.volume;
    }

	public void Play(AudioClip clip, float settingVolumeRatio, float volumeRatio,float pitch)
    {
        float clipVolumeRatio = GlobalSounds.Instance.Volumes.GetVolumeForClip(clip);
        float globalVolumeRatio = GlobalSettings.AllVolume;
        // Example: base 0.8, clip volume 0.5, volumeRatio 1, sounds setting 0.75 and global 1 give
        // 0.8 × 0.5 × 1 × 0.75 × 1 = 0.3.
        float volume = _audioSourceInitialVolume * clipVolumeRatio * volumeRatio * settingVolumeRatio * globalVolumeRatio;
        _audioSource.volume = volume;
        _audioSource.pitch = pitch;
        _audioSource.clip = clip;
        _audioSource.Play();
        OnPlay?.Invoke(this, new PlayEventArgs(clip, volume));
    }

    public void PlaySound(AudioClip clip, float volumeRatio = 1f,float pitch = 1f)
    {
        Play(clip, GlobalSettings.SoundsVolume, volumeRatio, pitch);
    }

    /// <summary>
    /// Voices use the voices volume setting and always play at pitch 1.
    /// </summary>
    public void PlayVoice(AudioClip clip, float volumeRatio)
    {
        Play(clip, GlobalSettings.VoicesVolume, volumeRatio, 1);
    }

    /// <summary>
    /// Unlike Stop, this tolerates a missing or destroyed AudioSource and does nothing when no
    /// sound is playing.
    /// </summary>
    public void StopIfPlaying()
    {
        if (!_audioSource)
        { return; }

        if (!IsPlaying)
        { 
            return; 
        }

        _audioSource.Stop();
    }

    public void Stop()
    {
        _audioSource.Stop();
    }

    public class PlayEventArgs
    {
        public AudioClip AudioClip;
        public float Volume;

        public PlayEventArgs(AudioClip audioClip,float volume)
        {
            AudioClip = audioClip;
            Volume = volume;
        }
    }
}
