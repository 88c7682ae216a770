// Stand-in for UnityEngine.Playables.PlayableAsset (Unity engine): an asset a director plays; it lasts its duration.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => double.PositiveInfinity;
    }
}
