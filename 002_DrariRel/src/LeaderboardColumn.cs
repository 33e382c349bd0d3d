using System;

namespace DrariRel
{
    /// <summary>
    /// A leaderboard column header and the type of its values.
    /// </summary>
    public class LeaderboardColumn
    {
        public string Name { get; }
        public Type Type { get; }

        public LeaderboardColumn(string name, Type type)
        {
            Name = name;
            Type = type;
        }
    }
}
