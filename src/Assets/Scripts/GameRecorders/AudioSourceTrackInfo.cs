/*
 * Builds journals of AudioSourceStateRecord by subscribing to AudioSourceWrapper.OnPlay. Each play
 * event records Time.time, the clip and the volume. The handler is kept in a local, and a dispose
 * callback removes it when the wrapper is still present.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track an audio source component on an object
    /// </summary>
    [CreateAssetMenu(fileName = "Audio", menuName = "ScriptableObjects/TrackInfo/Audio")]
    public class AudioSourceTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<AudioSourceStateRecord> audioStateJournal = new StateJournal<AudioSourceStateRecord>(gameObject);

            AudioSourceWrapper audioSource = gameObject.GetComponent<AudioSourceWrapper>();
            EventHandler<AudioSourceWrapper.PlayEventArgs> onPlay = (_, playEvent) =>
            {
                // Argument order, clip then volume, matches the casts in
                // AudioSourceStateRecord.InternalInitialize.
                audioStateJournal.RecordTrigger(Time.time, playEvent.AudioClip, playEvent.Volume);
            };
            audioSource.OnPlay += onPlay;
            audioStateJournal.AddDisposeMethod(go =>
            {
                if(go.TryGetComponent<AudioSourceWrapper>(out var animatorWrapper))
                {
                    animatorWrapper.OnPlay -= onPlay;
                }
            });

            return audioStateJournal;
        }
    }
}
