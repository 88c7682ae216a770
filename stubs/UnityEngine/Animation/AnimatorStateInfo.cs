// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): where a layer of an Animator is.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime, float length)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int shortNameHash { get; }

        public int fullPathHash { get; }

        // Loops played: the integer part counts the loops, the fraction is the progress in the current one.
        public float normalizedTime { get; }

        // Seconds one loop of the state lasts.
        public float length { get; }
    }
}
