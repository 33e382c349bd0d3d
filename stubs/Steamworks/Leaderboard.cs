// Stand-in for the Steam leaderboard backend behind Steamworks.NET (the real library is not available here).
// One in-memory board: each user's best or latest score with its details, ranked by score.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    internal sealed class LeaderboardRow
    {
        internal ulong User;
        internal int Score;
        internal int[] Details;
        internal long Order;
        // Set only on the copies a download keeps.
        internal int Rank;
    }

    internal sealed class Leaderboard
    {
        static long lastOrder;

        internal readonly ulong Handle;
        internal readonly string Name;
        readonly Dictionary<ulong, LeaderboardRow> rows = new Dictionary<ulong, LeaderboardRow>();

        internal Leaderboard(ulong handle, string name)
        {
            Handle = handle;
            Name = name;
        }

        // Highest score first; on a tie the earlier score ranks higher.
        internal List<LeaderboardRow> Ranked()
        {
            return rows.Values.OrderByDescending(r => r.Score).ThenBy(r => r.Order).ToList();
        }

        // 1-based rank of the user's row, 0 when the user has none.
        internal int RankOf(ulong user)
        {
            return Ranked().FindIndex(r => r.User == user) + 1;
        }

        internal LeaderboardScoreUploaded_t Upload(ulong user, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailCount)
        {
            var result = new LeaderboardScoreUploaded_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t { m_Handle = Handle },
                m_nScore = score,
                m_nGlobalRankPrevious = RankOf(user)
            };
            // Method None stores nothing and reports failure.
            if (method != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest
                && method != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate)
            {
                result.m_nGlobalRankNew = result.m_nGlobalRankPrevious;
                return result;
            }

            rows.TryGetValue(user, out var row);
            bool replace = row == null
                || method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                || score > row.Score;
            if (replace)
            {
                int count = details == null ? 0 : Math.Clamp(detailCount, 0, details.Length);
                var kept = new int[count];
                if (count > 0)
                {
                    Array.Copy(details, kept, count);
                }
                rows[user] = new LeaderboardRow { User = user, Score = score, Details = kept, Order = ++lastOrder };
            }

            result.m_bSuccess = 1;
            result.m_bScoreChanged = (byte)(replace ? 1 : 0);
            result.m_nGlobalRankNew = RankOf(user);
            return result;
        }

        // Rows for a download request, copied so later uploads do not change them.
        internal LeaderboardRow[] Select(ulong user, ELeaderboardDataRequest request, int rangeStart, int rangeEnd)
        {
            var ranked = Ranked();
            // long, so a range such as (-5, int.MaxValue) cannot overflow.
            long first;
            long last;
            switch (request)
            {
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                    first = rangeStart;
                    last = rangeEnd;
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                    int userRank = RankOf(user);
                    if (userRank == 0)
                    {
                        return Array.Empty<LeaderboardRow>();
                    }
                    first = (long)userRank + rangeStart;
                    last = (long)userRank + rangeEnd;
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                    // No friends in the stand-in: only the user's own row.
                    first = RankOf(user);
                    last = first;
                    break;
                default:
                    // Asking for given users needs a user list this call does not take.
                    return Array.Empty<LeaderboardRow>();
            }

            first = Math.Max(first, 1L);
            last = Math.Min(last, ranked.Count);
            var selected = new List<LeaderboardRow>();
            for (int rank = (int)first; rank <= last; rank++)
            {
                var row = ranked[rank - 1];
                selected.Add(new LeaderboardRow { User = row.User, Score = row.Score, Details = row.Details, Rank = rank });
            }
            return selected.ToArray();
        }
    }
}
