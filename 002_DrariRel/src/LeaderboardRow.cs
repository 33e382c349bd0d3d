namespace DrariRel
{
    /// <summary>
    /// One leaderboard entry: the player's name, global rank and a value per column, as text.
    /// </summary>
    public class LeaderboardRow
    {
        public string Name { get; }
        public uint Rank { get; }
        public string[] Values { get; }

        public LeaderboardRow(string name, uint rank, string[] values)
        {
            Name = name;
            Rank = rank;
            Values = values;
        }
    }
}
