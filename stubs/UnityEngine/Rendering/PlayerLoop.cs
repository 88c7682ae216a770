// Stand-in for UnityEngine.LowLevel.PlayerLoop (Unity engine): the player loop description, kept as set (the frame loop itself is Engine's).
namespace UnityEngine.LowLevel
{
    public static class PlayerLoop
    {
        private static PlayerLoopSystem? s_Current;

        public static PlayerLoopSystem GetDefaultPlayerLoop() => new PlayerLoopSystem { subSystemList = new PlayerLoopSystem[0] };

        public static PlayerLoopSystem GetCurrentPlayerLoop() => s_Current ?? GetDefaultPlayerLoop();

        public static void SetPlayerLoop(PlayerLoopSystem loop) => s_Current = loop;
    }
}
