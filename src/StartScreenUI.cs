/*
 * Pre-game start screen that picks a state as it opens. It shows a pet reminder when the user has
 * no selected pets but some available, or a powerup-ad offer when the last purchase is over 30
 * days old or average spend is not positive. Otherwise it shows no panel, and the game starts once
 * the show animation ends. A challenge passed to SetChallenge makes either start path run that
 * challenge instead of a normal game.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class StartScreenUI : MainMenuWindow
{
    public GameObject PowerupAdView;
    public GameObject PetReminderView;
    public GameController m_GameController;

    private ViewState m_state;
    private GDChallenge m_challengeData;

    enum ViewState
    {
        None,
        ShowPowerupAd,
        PetReminder
    }

    public override void OnShowStart()
    {
        base.OnShowStart();
        User user = Stax.Get().m_user;

        PowerupAdView.gameObject.SetActive(false);
        PetReminderView.gameObject.SetActive(false);
        m_state = ViewState.None;

        // Opening from itself skips both panels.
        if (m_previousMenu != MenuID.StartScreen)
        {
            if (user.SelectedPets.Count <= 0 && user.AvailablePets() > 0)
            {
                PetReminderView.gameObject.SetActive(true);
                m_state = ViewState.PetReminder;
            }
            else if (user.DaysSincePurchase() > 30 || user.AverageSpend() <= 0.0f)
            {
                PowerupAdView.gameObject.SetActive(true);
                m_state = ViewState.ShowPowerupAd;
            }
        }
    }

    public void SetChallenge(GDChallenge challengeData)
    {
        m_challengeData = challengeData;
    }

    public override void OnShowComplete()
    {
        base.OnShowComplete();

        if (m_state == ViewState.None)
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        Hide(() =>
        {
            if (m_state == ViewState.PetReminder)
            {
                // Reopens this screen with itself as the previous menu, so no panel shows and
                // OnShowComplete starts the game.
                m_MainMenu.ShowStartScreen(MenuID.StartScreen, m_challengeData);
            }
            else
            {   
                Stax.Get().m_analytics.OnStartGame(false);
                if (m_challengeData != null)
                {
                    m_GameController.StartChallenge(m_challengeData);
                }
                else
                {
                    m_GameController.StartGame();
                }
            }
        });
    }

    public void StartEasyGame()
    {
        Hide();

        Stax.Get().ShowAd((result) =>
        {
            // Only a finished ad starts the eased game; any other result falls back to a normal
            // StartGame.
            if (result == ShowResult.Finished)
            {
                Stax.Get().m_analytics.OnStartGame(true);
                if (m_challengeData != null)
                {
                    m_GameController.StartChallenge(m_challengeData, true);
                }
                else
                {
                    m_GameController.StartGame(true);
                }
            }
            else
            {
                StartGame();
            }
        }, true);
    }

    public void BackToPets()
    {
        Hide(() => {    
            m_MainMenu.ShowPets(MenuID.StartScreen);
        });
    }
}
