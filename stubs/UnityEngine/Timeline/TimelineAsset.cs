// Stand-in for UnityEngine.Timeline.TimelineAsset (Unity Timeline package): a list of tracks; the tracks hold no clips, so the timeline lasts its fixedDuration.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        public double fixedDuration { get; set; }

        public override double duration => fixedDuration;

        public IEnumerable<TrackAsset> GetOutputTracks() => _tracks.ToArray();
    }
}
