/*
 * Builds a journal for a VisualEffectWrapper and subscribes to its float, int and Vector4 setter
 * events, recording each call with Time.time. The handlers are held in locals so the dispose step
 * can remove the same delegates.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "VFXParameters", menuName = "ScriptableObjects/TrackInfo/VisualEffectParameters")]
    public class VisualEffectParametersTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<VisualEffectParametersStateRecord> vfxStateJournal = new StateJournal<VisualEffectParametersStateRecord>(gameObject);

            VisualEffectWrapper vfx = gameObject.GetComponent<VisualEffectWrapper>();
            // Each event's tuple is split into name and then value, the order in which
            // VisualEffectParametersStateRecord reads them.
            EventHandler<(string, float)> onSetFloat = (_, e) => vfxStateJournal.RecordTrigger(Time.time, e.Item1, e.Item2);
            EventHandler<(string, int)> onSetInt = (_, e) => vfxStateJournal.RecordTrigger(Time.time, e.Item1, e.Item2);
            EventHandler<(string, Vector4)> onSetVector4 = (_, e) => vfxStateJournal.RecordTrigger(Time.time, e.Item1, e.Item2);

            vfx.OnSetFloat += onSetFloat;
            vfx.OnSetInt += onSetInt;
            vfx.OnSetVector4 += onSetVector4;

            vfxStateJournal.AddDisposeMethod((go) =>
            {
                if (go.TryGetComponent(out VisualEffectWrapper vfxWrapper2))
                {
                    // Removal goes through the wrapper captured at creation, and only when go
                    // still has a VisualEffectWrapper.
                    vfx.OnSetFloat -= onSetFloat;
                    vfx.OnSetInt -= onSetInt;
                    vfx.OnSetVector4 -= onSetVector4;
                }
            });

            return vfxStateJournal;
        }
    }
}
