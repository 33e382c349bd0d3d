using System.Collections.Generic;

namespace DrariRel
{
    /// <summary>
    /// A downloaded leaderboard table: its columns, then one row per entry.
    /// </summary>
    public class LeaderboardResult
    {
        public List<LeaderboardColumn> Columns { get; }
        public List<LeaderboardRow> Rows { get; }

        public LeaderboardResult(List<LeaderboardColumn> columns, List<LeaderboardRow> rows)
        {
            Columns = columns;
            Rows = rows;
        }
    }
}
