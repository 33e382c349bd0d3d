using System;
using System.Collections.Generic;

/// <summary>
/// One run in the local highscore list. Sorting puts the best score first.
/// </summary>
public class LeaderboardEntry : IComparable<LeaderboardEntry>
{
    public int score;
    public float time;
    public List<int> heads = new List<int>();
    public List<int> guns = new List<int>();
    public List<int> upgrades = new List<int>();

    public int CompareTo(LeaderboardEntry other)
    {
        return other.score.CompareTo(score);
    }
}
