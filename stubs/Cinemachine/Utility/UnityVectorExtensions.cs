// Stand-in for Cinemachine.Utility.UnityVectorExtensions (Cinemachine): the game imports the namespace but calls none of its members.
namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
    }
}
