// Stand-in for Steamworks.NET's SteamAPI (the real library is not available here).
// Starts and stops the in-memory Steam client and pumps its queued results.
namespace Steamworks
{
    public static class SteamAPI
    {
        // Fails until an app id was given, as Steam does; then creates the one local user (first
        // time only) and marks the API initialised.
        public static bool Init()
        {
            if (SteamBackend.AppId == 0)
                return false;
            SteamBackend.Init();
            return true;
        }

        // This copy was never started through Steam, so a relaunch is always due: always true.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            SteamBackend.AppId = unOwnAppID.m_AppId;
            return true;
        }

        public static void RunCallbacks()
        {
            SteamBackend.RunCallbacks();
        }

        // Marks the API not initialised and drops results not yet delivered; stats and boards stay.
        public static void Shutdown()
        {
            SteamBackend.Shutdown();
        }
    }
}
