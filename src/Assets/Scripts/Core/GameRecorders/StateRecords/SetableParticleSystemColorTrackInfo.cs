/*
 * Builds a journal for a SetableParticleSystemColor and feeds it from the component's events,
 * stamping each color change with Time.time. The handlers are kept in locals so the dispose step
 * can remove the same delegate instances.
 */
using System;
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "SetableParticleSystemColor", menuName = "ScriptableObjects/TrackInfo/SetableParticleSystemColor")]
    public class SetableParticleSystemColorTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            StateJournal<SetableParticleSystemColorStateRecord> recordCollection = new StateJournal<SetableParticleSystemColorStateRecord>(gameObject);
            SetableParticleSystemColor setableParticleSystemColor = gameObject.GetComponent<SetableParticleSystemColor>();
            // Arguments follow the record's order: the bool comes first, with false marking a
            // color set on this object only, and the color comes second.
            Action<Color> onSetColor      = color => recordCollection.RecordTrigger(Time.time, false, color);
            Action<Color> onSetChildrenColor = color => recordCollection.RecordTrigger(Time.time, true, color);

            setableParticleSystemColor.OnSetColor += onSetColor;
            setableParticleSystemColor.OnSetWithChildrenColor += onSetChildrenColor;

            recordCollection.AddDisposeMethod((go) =>
            {
                // Unsubscribing is skipped if the component is no longer on the object.
                if (go.TryGetComponent(out SetableParticleSystemColor component))
                {
                    component.OnSetColor -= onSetColor;
                    component.OnSetWithChildrenColor -= onSetChildrenColor;
                }
            });
            
            return recordCollection;
        }
    }
}
