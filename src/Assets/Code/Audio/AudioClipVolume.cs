/*
 * Asset that assigns one volume multiplier, 1 by default, to a list of audio clips.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AudioVolumes", menuName = "ScriptableObjects/AudioVolumes")]
public class AudioClipVolume : ScriptableObject
{
    [SerializeField]
    public List<AudioClip> Clips;
    [SerializeField]
    public float Volume = 1;
}
