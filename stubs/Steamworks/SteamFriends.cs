// Stand-in for Steamworks.SteamFriends (Facepunch.Steamworks): there is no overlay, so it keeps the last one asked for.
namespace Steamworks
{
    public static class SteamFriends
    {
        // The overlay dialog or page last opened, for tests to read back.
        public static string LastOpenedOverlay { get; private set; }

        public static void OpenOverlay(string type)
        {
            SteamClient.ThrowIfNotValid();
            LastOpenedOverlay = type;
        }
    }
}
