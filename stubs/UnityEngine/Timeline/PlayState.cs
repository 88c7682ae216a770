// Stand-in for UnityEngine.Playables.PlayState (Unity engine).
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }
}
