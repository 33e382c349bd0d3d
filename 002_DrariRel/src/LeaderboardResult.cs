using System.Collections.Generic;

namespace DrariRel
{
    /// <summary>
    /// A downloaded leaderboard table: one row per entry (the columns are not kept).
    /// </summary>
    public class LeaderboardResult
    {
        public List<LeaderboardRow> Rows { get; }

        public LeaderboardResult(List<LeaderboardColumn> columns, List<LeaderboardRow> rows)
        {
            Rows = rows;
        }
    }
}
