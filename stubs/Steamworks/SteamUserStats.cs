// Stand-in for Steamworks.NET's SteamUserStats (the real library is not available here).
// Achievements and leaderboards kept in memory for this process; leaderboard results arrive via RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Keeps achievements and leaderboards in static memory; each leaderboard call queues its
    /// result with SteamBackend.Complete and returns that call handle, or a zero handle while the
    /// backend is not initialised.
    /// </summary>
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>(StringComparer.Ordinal);
        static readonly Dictionary<string, Leaderboard> boardsByName = new Dictionary<string, Leaderboard>(StringComparer.Ordinal);
        static readonly Dictionary<ulong, Leaderboard> boardsByHandle = new Dictionary<ulong, Leaderboard>();
        static readonly Dictionary<ulong, LeaderboardRow[]> downloads = new Dictionary<ulong, LeaderboardRow[]>();

        public static bool RequestCurrentStats()
        {
            return SteamBackend.Initialized;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamBackend.Initialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamBackend.Initialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        /// <summary>
        /// Only reports whether the backend is initialised; unlike Steam, which sends the stats to
        /// its server and later posts UserStatsStored_t, nothing is stored or queued here.
        /// </summary>
        public static bool StoreStats()
        {
            return SteamBackend.Initialized;
        }

        // The backend holds every board the game names: an unknown name creates the board.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            if (!SteamBackend.Initialized)
            {
                return default(SteamAPICall_t);
            }

            var result = new LeaderboardFindResult_t();
            if (!string.IsNullOrEmpty(pchLeaderboardName))
            {
                if (!boardsByName.TryGetValue(pchLeaderboardName, out var board))
                {
                    board = new Leaderboard(SteamBackend.NewHandle(), pchLeaderboardName);
                    boardsByName.Add(board.Name, board);
                    boardsByHandle.Add(board.Handle, board);
                }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t { m_Handle = board.Handle };
                result.m_bLeaderboardFound = 1;
            }
            return SteamBackend.Complete(result);
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            if (!SteamBackend.Initialized)
            {
                return default(SteamAPICall_t);
            }

            var result = new LeaderboardScoreUploaded_t();
            if (boardsByHandle.TryGetValue(hSteamLeaderboard.m_Handle, out var board))
            {
                result = board.Upload(SteamBackend.UserId, nScore, pScoreDetails, cScoreDetailsCount);
            }
            return SteamBackend.Complete(result);
        }

        // An unknown board gives an empty result with an invalid entries handle.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            if (!SteamBackend.Initialized)
            {
                return default(SteamAPICall_t);
            }

            var result = new LeaderboardScoresDownloaded_t();
            if (boardsByHandle.TryGetValue(hSteamLeaderboard.m_Handle, out var board))
            {
                var rows = board.Select(SteamBackend.UserId, nRangeStart, nRangeEnd);
                ulong handle = SteamBackend.NewHandle();
                downloads.Add(handle, rows);
                result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_Handle = handle };
                result.m_cEntryCount = rows.Length;
            }
            return SteamBackend.Complete(result);
        }

        // Copies row `index` of a download and up to cDetailsMax of its details into pDetails.
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default(LeaderboardEntry_t);
            if (!SteamBackend.Initialized
                || !downloads.TryGetValue(hSteamLeaderboardEntries.m_Handle, out var rows)
                || index < 0 || index >= rows.Length)
            {
                return false;
            }

            var row = rows[index];
            pLeaderboardEntry.m_steamIDUser = new CSteamID { m_SteamID = row.User };
            pLeaderboardEntry.m_nGlobalRank = row.Rank;
            pLeaderboardEntry.m_nScore = row.Score;
            pLeaderboardEntry.m_cDetails = row.Details.Length;
            if (pDetails != null)
            {
                int count = Math.Min(Math.Min(cDetailsMax, pDetails.Length), row.Details.Length);
                if (count > 0)
                {
                    Array.Copy(row.Details, pDetails, count);
                }
            }
            return true;
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            if (!SteamBackend.Initialized || !boardsByHandle.TryGetValue(hSteamLeaderboard.m_Handle, out var board))
            {
                return "";
            }
            return board.Name;
        }
    }
}
