/*
 * Records a play or stop call of a particle system and repeats it on playback through
 * ParticleSystemWrapper. Every record counts as distinct, so repeated calls are all kept.
 */
using UnityEngine;

namespace GameRecorders
{
    [RecordTrigger]
    [DontKeepInitialState]
    internal class ParticleSystemTriggerStateRecord : StateRecord
    {
        bool _play;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // The single extra parameter is true for play and false for stop.
            _play = (bool)parameters[0];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            var particleSystem = gameObject.GetComponent<ParticleSystemWrapper>();
            // True plays and returns; false falls through to Stop.
            if(_play)
            {
                particleSystem.Play();
                return;
            }

            particleSystem.Stop();
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // A trigger is never the same (if it's not a bug that trigger twice, twice...)
            return false;
        }

        public override string InternalToDebugString()
        {
            if(!_play)
                return "STOP";
            else
                return "PLAY";
        }
    }
}
