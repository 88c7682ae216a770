// Stand-in for UnityEngine.LowLevel.PlayerLoopSystem (Unity engine): one node of the player loop description.
using System;

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public PlayerLoopSystem.UpdateFunction updateDelegate;

        public delegate void UpdateFunction();

        public override string ToString() => type?.Name ?? "";
    }
}
