/*
 * Holds one play or stop call on a VisualEffectWrapper and replays it.
 */
using UnityEngine;

namespace GameRecorders
{
    [DontKeepInitialState, RecordTrigger]
    class VisualEffectTriggerStateRecord : StateRecord
    {
        private bool _play;

        public override void InternalInitialize(GameObject gameObject, params object[] parameters)
        {
            // Needs a bool as the first parameter: true means play and false means stop.
            _play = (bool)parameters[0];
        }

        public override void ApplyTo(GameObject gameObject, params object[] parameters)
        {
            VisualEffectWrapper vfx = gameObject.GetComponent<VisualEffectWrapper>();

            if (_play)
                vfx.Play();
            else
                vfx.Stop();
        }

        public override bool AreEqual(StateRecord stateRecord, params object[] parameters)
        {
            // No record compares equal, so identical calls in a row are never treated as the same.
            return false;
        }

        public override string InternalToDebugString()
        {
            return _play ? "PLAY" : "STOP";
        }
    }
}
