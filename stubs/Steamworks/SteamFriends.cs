// Stand-in for Steamworks.NET's SteamFriends (the real library is not available here).
// Knows only the local user: its name and its rich presence key/value map.
namespace Steamworks
{
    public static class SteamFriends
    {
        // A null or empty value removes the key.
        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (!SteamBackend.Initialized || string.IsNullOrEmpty(pchKey))
            {
                return false;
            }

            if (string.IsNullOrEmpty(pchValue))
            {
                SteamBackend.RichPresence.Remove(pchKey);
            }
            else
            {
                SteamBackend.RichPresence[pchKey] = pchValue;
            }
            return true;
        }

        public static string GetPersonaName()
        {
            return SteamBackend.Initialized ? SteamBackend.UserName : "";
        }

        // There are no friends in the stand-in: any id but the local user's is unknown.
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (!SteamBackend.Initialized)
            {
                return "";
            }
            return steamIDFriend.m_SteamID == SteamBackend.UserId ? SteamBackend.UserName : "[unknown]";
        }
    }
}
