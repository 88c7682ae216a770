/*
 * Asset that groups other track assets, including other lists. It flattens them depth-first, in
 * list order, into one lazy sequence of StateTrackInfo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    [CreateAssetMenu(fileName = "Collection", menuName = "ScriptableObjects/TrackInfo/Collection")]
    public class StateTrackInfoList : StateTrackInfoCollection
    {
        [SerializeField]
        private List<StateTrackInfoCollection> _trackCollections;

        public override IEnumerable<StateTrackInfo> GetStateTrackInfos()
        {
            // An unset list yields nothing instead of throwing.
            if (_trackCollections == null)
                yield break;

            foreach (var trackCollection in _trackCollections)
            {
                // Each entry must be non-null, since it is called directly.
                foreach (var trackInfo in trackCollection.GetStateTrackInfos())
                {
                    yield return trackInfo;
                }
            }
        }
    }
}
