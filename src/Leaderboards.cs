using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Reads the server's leaderboards for the menus.
/// </summary>
public class Leaderboards : ReactorController
{
    private const int entryCount = 50;

    /// <summary>
    /// The top entries; an empty list when the server answers an error.
    /// </summary>
    public void GetLeaderboard(string shortCode, Action<LeaderboardData> callback)
    {
        new LeaderboardDataRequest().SetLeaderboardShortCode(shortCode).SetEntryCount(entryCount).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.JSONString);
            }

            LeaderboardData data = new LeaderboardData();
            foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
            {
                data.entries.Add(ToEntry(entry));
            }
            callback(data);
        });
    }

    /// <summary>
    /// The player's own entry, or null when the server holds none.
    /// </summary>
    public void GetUserLeaderboard(string shortCode, Action<LeaderboardData.LBEntry> callback)
    {
        new AroundMeLeaderboardRequest().SetLeaderboardShortCode(shortCode).SetEntryCount(1).Send((response) =>
        {
            LeaderboardData.LBEntry userEntry = null;
            foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
            {
                if (entry.UserId == Stax.Get().m_authenticator.UserID)
                {
                    userEntry = ToEntry(entry);
                }
            }
            callback(userEntry);
        });
    }

    /// <summary>
    /// The score is the JUMPS attribute that the TOTALJUMP event posts.
    /// </summary>
    private static LeaderboardData.LBEntry ToEntry(LeaderboardDataResponse._LeaderboardData entry)
    {
        LeaderboardData.LBEntry lbEntry = new LeaderboardData.LBEntry();
        lbEntry.Rank = entry.Rank.Value;
        lbEntry.Score = entry.GetNumberValue("JUMPS").Value;
        lbEntry.UserName = entry.UserName;
        lbEntry.FacebookID = entry.ExternalIds.GetString("FB");
        lbEntry.GooglePlayID = entry.ExternalIds.GetString("GP");
        return lbEntry;
    }
}
