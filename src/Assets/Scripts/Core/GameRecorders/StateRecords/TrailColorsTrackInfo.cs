/*
 * Asset that builds a journal of TrailStateRecord snapshots for a GameObject, with no extra
 * parameters and no event hooks.
 */
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "TrailColors", menuName = "ScriptableObjects/TrackInfo/TrailColors")]
    public class TrailColorsTrackInfo : StateTrackInfo
    {
        public override IStateJournal InternalGetNewStateJournal(GameObject gameObject)
        {
            return new StateJournal<TrailStateRecord>(gameObject);
        }
    }
}
