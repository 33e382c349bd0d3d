// Stand-in for Steamworks.NET's leaderboard enums (the real library is not available here).
// They pick which rows a download returns and how an upload treats an existing score.
namespace Steamworks
{
    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobalAroundUser
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest
    }
}
