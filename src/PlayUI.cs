/*
 * Play menu window that, once shown, offers either a Facebook login button or, for a socially
 * connected user, their all-time leaderboard entry as a banner. Both panels are hidden at each
 * show and hide start. RefreshFacebookButton picks between them after the show animation ends and
 * after each login attempt, whatever its result.
 */
using System;
using UnityEngine;

public class PlayUI : MainMenuWindow
{
    public LeaderboardItem m_LBBanner;
    public WindowUI m_Facebook;
    public WindowUI m_LBBannerUI;

    public void OpenMenu(MenuID previous, System.Action onComplete = null)
    {
        m_previousMenu = previous;
        Show(true, onComplete);
    }

    public override void Show(bool show, Action onComplete = null)
    {
        base.Show(show, onComplete);

        m_LBBannerUI.Hide();
        m_Facebook.Hide();
    }

    public override void OnHideStart()
    {
        base.OnHideStart();

        m_LBBannerUI.Hide();
        m_Facebook.Hide();
    }

    public void ClaimDailyBonus()
    {
        Stax.Get().m_user.ClaimDailyBonus();
    }

    public void FacebookLogin()
    {
        Stax.Get().LoginWithFacebook((success) => { RefreshFacebookButton(); });
    }

    public override void OnShowComplete()
    {
        base.OnShowComplete();

        RefreshFacebookButton();
    }

    private void RefreshFacebookButton()
    {
        if (Stax.Get().m_authenticator.IsSocialConnected())
        {
            m_Facebook.Hide();
            Stax.Get().m_leaderboards.GetUserLeaderboard("TOTALJUMP_ALLTIME", (lbEntry) =>
            {
                // The banner appears only for an entry that has a user name; otherwise it stays
                // hidden.
                if (lbEntry != null && !string.IsNullOrEmpty(lbEntry.UserName))
                {
                    m_LBBanner.Setup(lbEntry);
                    m_LBBannerUI.Show();
                }
                else
                {
                    m_LBBannerUI.Hide();
                }
            });
        }
        else
        {
            m_LBBannerUI.Hide();
            m_Facebook.Show();
        }
    }
}
