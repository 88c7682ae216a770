// Stand-in for Steamworks.SteamId (Facepunch.Steamworks): a 64-bit Steam user id.
namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;

        public bool IsValid => Value != 0;

        public static implicit operator SteamId(ulong value) => new SteamId { Value = value };

        public override string ToString() => Value.ToString();
    }
}
