// Stand-in for Steamworks.NET's id and handle structs (the real library is not available here).
// Each wraps one number; the handle numbers are handed out by the in-memory backend.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t { m_AppId = value };
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
    }

    public struct SteamAPICall_t
    {
        internal ulong m_Handle;
    }

    public struct SteamLeaderboard_t
    {
        internal ulong m_Handle;
    }

    public struct SteamLeaderboardEntries_t
    {
        internal ulong m_Handle;
    }
}
