using System.Collections.Generic;

/// <summary>
/// One leaderboard as the menus show it: its entries, best first.
/// </summary>
public class LeaderboardData
{
    public class LBEntry
    {
        public long Rank;
        public long Score;
        public string UserName;
        public string FacebookID;
        public string GooglePlayID;
    }

    public List<LBEntry> entries = new List<LBEntry>();
}
