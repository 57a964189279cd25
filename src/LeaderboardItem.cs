/*
 * Fills one leaderboard row, skipping any text field that is not assigned. A name containing a
 * space is shortened to the first word plus the first letter of the rest.
 */
using GameSparks.Api.Requests;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
    public Text m_RankText;
    public Text m_ScoreText;
    public Text m_UserName;
    public Image m_ProfileImage;

    public void Setup(LeaderboardData.LBEntry entry)
    {
        if (m_RankText != null)
            m_RankText.text = "#" + entry.Rank.ToString();
        if (m_ScoreText != null)
            m_ScoreText.text = entry.Score.ToString();
        if (m_UserName != null)
        {
            string username = entry.UserName;
            if (username != null && username.Contains(" "))
            {
                // Example: "Alex Ray" gives firstname "Alex". The Replace leaves "Ray", and
                // Remove(1) keeps "R", so the row shows "Alex R".
                string firstname = username.Remove(username.IndexOf(" "));
                string lastname = username.Replace(firstname + " ", string.Empty).Remove(1);
                username = firstname + " " + lastname;
            }
            m_UserName.text = username;
        }
    }
}
