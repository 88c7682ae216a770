/*
 * Initialize flattens a list of clip volume assets into a map from clip name to volume, and must
 * run before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioClipVolumes
{
    [SerializeField]
    private List<AudioClipVolume> _volumes;
    private Dictionary<string, float> _clipToVolume;

    public void Initialize()
    {
        _clipToVolume = new Dictionary<string, float>();
        foreach (var volume in _volumes)
        {
            foreach (AudioClip clip in volume.Clips)
            {
                // Clips are keyed by name, so a clip listed in two assets, or two clips sharing a
                // name, keeps the first volume and logs an error.
                if (_clipToVolume.ContainsKey(clip.name))
                {
                    Debug.LogError($"Volume for {clip.name} already specified.");
                }
                else
                {
                    _clipToVolume.Add(clip.name, volume.Volume);
                }
            }
        }
        // The source list is dropped after use, so a second Initialize call throws on the null
        // list.
        _volumes.Clear();
        _volumes = null;
    }

    public float GetVolumeForClip(AudioClip audioClip, float defaultValue = 1f)
    {
        if (TryGetVolumeForClip(audioClip, out float value))
        {
            return value;
        }

        return defaultValue;
    }

    public bool TryGetVolumeForClip(AudioClip audioClip, out float value)
    {
        if (audioClip != null && _clipToVolume.ContainsKey(audioClip.name))
        {
            value = _clipToVolume[audioClip.name];
            return true;
        }

        // A null or unknown clip reports 1 here, whereas GetVolumeForClip returns its own default
        // instead.
        value = 1f; 
        return false;
    }
}
