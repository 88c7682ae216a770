/*
 * Common asset base that lets single tracks and lists alike yield a flat sequence of tracks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameRecorders
{
    public abstract class StateTrackInfoCollection : ScriptableObject
    {
        public abstract IEnumerable<StateTrackInfo> GetStateTrackInfos();
    }
}
