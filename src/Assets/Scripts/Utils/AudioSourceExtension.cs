/*
 * Replaces an AudioSource's clip and starts playback in one call, so any clip already playing on
 * that source is cut off.
 */
using UnityEngine;

public static class AudioSourceExtension
{
    public static void PlayClip(this AudioSource source, AudioClip audioClip)
    {
        source.clip = audioClip;
        source.Play();
    }
}
