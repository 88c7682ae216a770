/*
 * On Awake, binds the main camera's CinemachineBrain to every CinemachineTrack in the
 * PlayableDirector's timeline, so the timeline drives the scene camera without a binding stored in
 * the asset. If the playable asset is not a TimelineAsset, the component only logs a warning.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[RequireComponent(typeof(PlayableDirector))]
public class TimelineAssignMainCameraToCameraActivers : MonoBehaviour
{
    private void Awake()
    {
        var director = GetComponent<PlayableDirector>();
        var brain = Camera.main.GetComponent<CinemachineBrain>();
        var timeline = director.playableAsset as TimelineAsset;
        if (timeline == null)
        {
            Debug.LogWarning($"Non timeline ({name})");
            return;
        }
        foreach (var output in timeline.GetOutputTracks())
        {
            if (output is CinemachineTrack)
            {
                Debug.Log($"Bind maincamera in {name}");
                director.SetGenericBinding(output, brain);
            }
        }
    }
}
