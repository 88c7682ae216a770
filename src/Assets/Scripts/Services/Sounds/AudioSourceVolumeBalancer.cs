/*
 * Keeps an AudioSource's volume equal to its authored volume, scaled by the music or sounds
 * setting, the master volume and a per-clip factor. Awake records the authored volume, applies it
 * and subscribes to sound volume changes; OnDestroy unsubscribes.
 */
using UnityEngine;



[RequireComponent(typeof(AudioSource))]
public class AudioSourceVolumeBalancer : MonoBehaviour
{
    [SerializeField]
    private bool _isMusic;

    private float _initialVolume;
    private void Awake()
    {
        var source = GetComponent<AudioSource>();

        _initialVolume = source.volume;

        SetupVolume();
        GlobalSettings.OnSoundsVolumeChanged += OnSoundVolumeChanged;
    }
    private void OnDestroy()
    {
        GlobalSettings.OnSoundsVolumeChanged -= OnSoundVolumeChanged;
    }

    void OnSoundVolumeChanged(float a)
    {
        SetupVolume();
    }

    void SetupVolume()
    {
        var source = GetComponent<AudioSource>();

        if (!source)
        {
            Debug.Log("Audio source no longer exists. Delete myself.");
            GameObjectFactory.Destroy(this);
            return;
        }

        // Restarting from the authored volume keeps repeated changes from compounding; for
        // example, 0.8 with sounds at 0.5 and master at 1 gives 0.4 before the clip factor.
        source.volume = _initialVolume;
        source.volume *= (_isMusic ? GlobalSettings.MusicVolume : GlobalSettings.SoundsVolume) * GlobalSettings.AllVolume;
        var clip = source.clip;

        if (clip == null)
        {
            Debug.LogWarning($"({name}) No clip to balance volume for");
            return;
        }
        source.volume *= GlobalSounds.Instance.Volumes.GetVolumeForClip(clip, 1);
    }
}
