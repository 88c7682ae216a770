/*
 * Keeps a pool of child audio sources, created in Awake, and plays one-shot sounds on them at a
 * given position or just in front of the main camera's listener. PlaySound reuses a pooled source.
 * PlayImportantSound spawns its own source, which is destroyed after the clip.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    [SerializeField] private GameObject _audioSourcePrefab;
    [SerializeField] private int _audioSourceCount = 30;
    [SerializeField] private int _priority = 127;

    [SerializeField, ReadOnlyField] private List<AudioSourceWrapper> _audioSources;

    private void Awake()
    {
        _audioSources = new List<AudioSourceWrapper>();

        for (int i = 0; i < _audioSourceCount; i++)
        {
            _audioSources.Add(InstanciateAudioSource($"Audio player {i}"));
        }
    }

    private AudioSourceWrapper InstanciateAudioSource(string name)
    {
        // Every source, pooled or ephemeral, is a child placed at this object's transform, given
        // the configured priority and stopped at once.
        GameObject audioPlayerGO = GameObjectFactory.Instantiate(_audioSourcePrefab, transform.position, transform.rotation, transform);
        audioPlayerGO.name = name;

        AudioSourceWrapper audioSourceWrapper = audioPlayerGO.GetComponent<AudioSourceWrapper>();

        AudioSource audioPlayer = audioSourceWrapper.AudioSource;
        audioPlayer.priority = _priority;
        audioPlayer.Stop();

        return audioSourceWrapper;
    }

    public static Vector3 GetImportantSoundPosition()
    {
        // Places the sound 0.25 units ahead of the AudioListener along the camera's forward
        // direction; this needs Camera.main with a listener under it.
        return Camera.main.GetComponentInChildren<AudioListener>().transform.position + (Camera.main.transform.forward * 0.25f);
    }

    private AudioSourceWrapper PlaySound(AudioSourceWrapper audioSource, AudioClip audioClip, Vector3? position = null, float? volume = null, float? pitch = null)
    {
        Vector3 positionOfSound;
        // Falls back to the camera position, then to the world origin when there is no main
        // camera; volume and pitch default to 1.
        if (position.HasValue)
        {
            positionOfSound = position.Value;
        }
        else if (Camera.main)
        {
            positionOfSound = GetImportantSoundPosition();
        }
        else
        {
            Debug.Log("No camera, sound to position 0");
            positionOfSound = Vector3.zero;
        }

        audioSource.transform.position = positionOfSound;
        audioSource.PlaySound(audioClip, volume ?? 1f, pitch ?? 1f);

        return audioSource;
    }

    public AudioSourceWrapper PlayImportantSound(AudioClip audioClip, Vector3? position = null, float? volume = null, float? pitch = null)
    {
        if (!audioClip)
        {
            Debug.LogWarning("Audio clip not defined.");
            return null;
        }

        AudioSourceWrapper audioSource = InstanciateAudioSource("Ephemeral audio player: " + audioClip.name);
        // Destroyed 0.25 s after the clip's length, e.g. at 2.25 s for a 2 s clip, and never added
        // to the pool.
        GameObjectFactory.Destroy(audioSource.gameObject, audioClip.length + 0.25f);

        return PlaySound(audioSource, audioClip, position, volume, pitch);
    }

    public void PlaySound(AudioClip audioClip, Vector3? position = null, float? volume = null, float? pitch = null)
    {
        AudioSourceWrapper audioSource = GetAudioSourceToPlay();

        PlaySound(audioSource, audioClip, position, volume, pitch);
    }

    public AudioSourceWrapper GetAudioSourceToPlay()
    {
        // Prefers the first idle source; when all are busy, reuses the one with the highest Time
        // value. An empty pool makes First throw InvalidOperationException.
        AudioSourceWrapper audioSource = _audioSources.FirstOrDefault(a => !a.IsPlaying);

        if (!audioSource)
        {
           audioSource = _audioSources.OrderByDescending(a => a.Time).First();
        }

        return audioSource;
    }
}
