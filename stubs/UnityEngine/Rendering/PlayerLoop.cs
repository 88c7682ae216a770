// Stand-in for UnityEngine.LowLevel.PlayerLoop (Unity engine): the game imports the namespace but calls none of its members.
namespace UnityEngine.LowLevel
{
    public static class PlayerLoop
    {
    }
}
