/*
 * Base asset for a single track. Subclasses build the journal, and GetNewStateJournal applies the
 * serialized frame count to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    public abstract class StateTrackInfo : StateTrackInfoCollection
    {
        [SerializeField]
        private int _frameCount = -1;

        public int FrameCount => _frameCount;
        public abstract IStateJournal InternalGetNewStateJournal(GameObject gameObject);

        public IStateJournal GetNewStateJournal(GameObject gameObject)
        {
            var stateJournal = InternalGetNewStateJournal(gameObject);
            // If a subclass returns null, the frame count is skipped and null is returned as is.
            stateJournal?.SetFrameCountToRecord(_frameCount);
            return stateJournal;
        }

        public override IEnumerable<StateTrackInfo> GetStateTrackInfos()
        {
            // A single track yields itself, so it can sit anywhere a collection is expected.
            yield return this;
        }
    }
}
