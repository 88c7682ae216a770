// Stand-in for UnityEngine.Timeline.TrackAsset (Unity Timeline package): a track of a timeline (it holds no clips here).
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
    }
}
