/*
 * Builds a journal for a VisualEffectWrapper that records its play and stop events with Time.time
 * and unsubscribes from them on dispose.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "VFXTrigger", menuName = "ScriptableObjects/TrackInfo/VisualEffectTrigger")]
    public class VisualEffectTriggerTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<VisualEffectTriggerStateRecord> vfxStateJournal = new StateJournal<VisualEffectTriggerStateRecord>(gameObject);

            VisualEffectWrapper vfx     = gameObject.GetComponent<VisualEffectWrapper>();
            // The bool matches VisualEffectTriggerStateRecord: true replays Play, and false
            // replays Stop.
            EventHandler onPlay = (_, e) => vfxStateJournal.RecordTrigger(Time.time, true);
            EventHandler onStop = (_, e) => vfxStateJournal.RecordTrigger(Time.time, false);
            vfx.OnPlay += onPlay;
            vfx.OnStop += onStop;

            vfxStateJournal.AddDisposeMethod((go) =>
            {
                // Handlers are removed from the component found on go at dispose time, and only if
                // one is still there. Removal needs the same delegate instances kept in the
                // locals.
                if (go.TryGetComponent(out VisualEffectWrapper vfxWrapper2))
                {
                    vfxWrapper2.OnPlay -= onPlay;
                    vfxWrapper2.OnStop -= onStop;
                }                
            });

            return vfxStateJournal;
        }
    }
}
