/*
 * ScriptableObject asset that creates a journal of LightningStateRecord for each tracked object,
 * with no extra parameters.
 */
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Keep track of a lightning component
    /// </summary>
    [CreateAssetMenu(fileName = "Lightning", menuName = "ScriptableObjects/TrackInfo/Lightning")]
    public class LightningTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<LightningStateRecord>(gameObject);
        }
    }
}
