// Stand-in for Steamworks.NET's SteamUtils and SteamUser (the real library is not available here).
// Report the app id recorded by RestartAppIfNecessary and the local user's id.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return (AppId_t)SteamBackend.AppId;
        }
    }

    public static class SteamUser
    {
        // Id 0 (invalid) until SteamAPI.Init has run.
        public static CSteamID GetSteamID()
        {
            return new CSteamID { m_SteamID = SteamBackend.Initialized ? SteamBackend.UserId : 0UL };
        }
    }
}
