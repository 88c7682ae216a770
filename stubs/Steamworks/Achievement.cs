// Stand-in for Steamworks.Data.Achievement (Facepunch.Steamworks): an achievement by its API name, kept by SteamUserStats.
namespace Steamworks.Data
{
    public struct Achievement
    {
        private readonly string _identifier;

        public Achievement(string name)
        {
            _identifier = name;
        }

        public bool State => SteamUserStats.IsAchieved(_identifier);

        public bool Trigger(bool apply = true)
        {
            SteamUserStats.SetAchieved(_identifier, true);
            if (apply)
            {
                SteamUserStats.StoreStats();
            }
            return true;
        }

        public override string ToString() => _identifier;
    }
}
