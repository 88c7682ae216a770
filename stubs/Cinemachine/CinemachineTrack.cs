// Stand-in for CinemachineTrack (Cinemachine's timeline track, in the global namespace as in the package): a track bound to a CinemachineBrain.
using UnityEngine.Timeline;

public class CinemachineTrack : TrackAsset
{
}
