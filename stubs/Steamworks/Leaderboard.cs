// Stand-in for the Steam leaderboard backend behind Steamworks.NET (the real library is not available here).
// One in-memory board: each user's best score with its details, ranked by score.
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

        // Keeps the best score: a lower one leaves the stored row alone.
        internal LeaderboardScoreUploaded_t Upload(ulong user, int score, int[] details, int detailCount)
        {
            rows.TryGetValue(user, out var row);
            if (row == null || score > row.Score)
            {
                int count = details == null ? 0 : Math.Clamp(detailCount, 0, details.Length);
                var kept = new int[count];
                if (count > 0)
                {
                    Array.Copy(details, kept, count);
                }
                rows[user] = new LeaderboardRow { User = user, Score = score, Details = kept, Order = ++lastOrder };
            }

            return new LeaderboardScoreUploaded_t { m_bSuccess = 1 };
        }

        // Rows around the user's rank for a download, copied so later uploads do not change them.
        internal LeaderboardRow[] Select(ulong user, int rangeStart, int rangeEnd)
        {
            var ranked = Ranked();
            // 1-based rank of the user's row, 0 when the user has none.
            int userRank = ranked.FindIndex(r => r.User == user) + 1;
            if (userRank == 0)
            {
                return Array.Empty<LeaderboardRow>();
            }
            // long, so a range such as (-5, int.MaxValue) cannot overflow.
            long first = Math.Max((long)userRank + rangeStart, 1L);
            long last = Math.Min((long)userRank + rangeEnd, ranked.Count);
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
