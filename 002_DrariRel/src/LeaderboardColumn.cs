using System;

namespace DrariRel
{
    /// <summary>
    /// A leaderboard column header and the type of its values; nothing reads them yet.
    /// </summary>
    public class LeaderboardColumn
    {
        public LeaderboardColumn(string name, Type type)
        {
        }
    }
}
