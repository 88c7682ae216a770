// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip of a given length; no curves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Seconds the clip lasts. Unity computes it from the curves; the stand-in has none, so it is set.
        public float length { get; set; }
    }
}
