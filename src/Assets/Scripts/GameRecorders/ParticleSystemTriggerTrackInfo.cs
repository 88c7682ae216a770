/*
 * Builds journals of ParticleSystemTriggerStateRecord by subscribing two handlers to
 * ParticleSystemWrapper. OnPlay records true and OnStop records false, each with the current
 * Time.time. Both handlers are held in locals, so the dispose callback can remove the same
 * delegates.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Track play and stop trigger on a particle system
    /// </summary>
    [CreateAssetMenu(fileName = "ParticleSystemTrigger", menuName = "ScriptableObjects/TrackInfo/ParticleSystemTrigger")]
    public class ParticleSystemTriggerTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<ParticleSystemTriggerStateRecord> particleStateJournal = new StateJournal<ParticleSystemTriggerStateRecord>(gameObject);

            ParticleSystemWrapper particleSystem = gameObject.GetComponent<ParticleSystemWrapper>();

            Action onPlay = () => { particleStateJournal.RecordTrigger(Time.time, true); };
            Action onStop = () => { particleStateJournal.RecordTrigger(Time.time, false); };
            particleSystem.OnPlay += onPlay;
            particleSystem.OnStop += onStop;

            // Runs on disposal; TryGetComponent skips the removal if the wrapper is no longer on
            // the object.
            particleStateJournal.AddDisposeMethod(go =>
            {
                if(go.TryGetComponent<ParticleSystemWrapper>(out var particleSystemWrapper))
                {
                    particleSystemWrapper.OnPlay -= onPlay;
                    particleSystemWrapper.OnStop -= onStop;
                }
            });

            return particleStateJournal;
        }
    }
}
