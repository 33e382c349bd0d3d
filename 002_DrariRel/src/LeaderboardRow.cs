namespace DrariRel
{
    /// <summary>
    /// One leaderboard entry: a value per column, as text (the name and rank are not kept).
    /// </summary>
    public class LeaderboardRow
    {
        public string[] Values { get; }

        public LeaderboardRow(string name, uint rank, string[] values)
        {
            Values = values;
        }
    }
}
