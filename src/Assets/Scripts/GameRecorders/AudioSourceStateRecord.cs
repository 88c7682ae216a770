/*
 * Stores the clip and volume of one audio playback and replays them on the object's AudioSource.
 * Every record counts as distinct, so repeated plays of the same clip are each kept.
 */
using UnityEngine;

namespace GameRecorders
{
    [RecordTrigger]
    [DontKeepInitialState]
    internal class AudioSourceStateRecord : StateRecord
    {
        AudioClip _clip;
        float _volume;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // Extra parameters are the clip at index 0 and the volume at index 1, the order
            // AudioSourceTrackInfo records them in.
            _clip = (AudioClip)parameters[0];
            _volume = (float)parameters[1];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            AudioSource audioSource = gameObject.GetComponent<AudioSource>();
            // Clip and volume are set before Play, so the sound starts at its recorded level.
            audioSource.clip = _clip;
            audioSource.volume = _volume;
            audioSource.Play();
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // A trigger is never the same (if it's not a bug that trigger twice, twice...)
            return false;
        }

        public override string InternalToDebugString()
        {
            return string.Format("Trigger: {0} ({1}%)",_clip.name, _volume);
        }
    }
}
