/*
 * Root of the menu screens: it holds every window and routes navigation between them. Almost every
 * Show method hides the play screen first and opens the target window from that hide's completion
 * callback. It passes the menu ID the target returns to on back. Awake shows the main screen and
 * sets up the wallet. When a game ends, the menu returns to the main screen or goes straight to
 * that challenge's details. The first main-screen show may divert to the leaderboards, and later
 * shows try a rating prompt once a round has been played.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public PlayUI m_PlayScreen;
    public StartScreenUI m_startScreen;
    public LeaderboardsUI m_Leaderboards;
    public PetsUI m_Pets;
    public ChallengesUI m_Challenges;
    public ChallengeDetails m_ChallengeDetails;
    public PetDetails m_PetDetails;
    public SettingsUI m_Settings;
    public IAPStoreUI m_IAPStore;
    public WalletUI m_wallet;

    /// <summary>
    /// Cleared on the first main-screen completion, so the leaderboard diversion is considered at
    /// most once per object lifetime.
    /// </summary>
    private bool firstShow = true;

    void Awake()
    {
        Show(true);
        m_wallet.Setup();
    }

    public void OnGameEnded(GDChallenge challenge)
    {
        //this happens after backing out of a challenge or completing a classic round
        if (challenge == null)
        {
            Show(true);
        }
        else//go to results
        {
            // The menu object is activated before opening the details. In the other branch,
            // Show(true) does this itself.
            gameObject.SetActive(true);
            ShowChallengeDetails(challenge, MenuID.Challenges);
        }
    }

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);

        if (show)
        {
            ShowMainScreen();
        }
    }

    void CheckFacebookPopup()
    {
        if (firstShow)
        {
            firstShow = false;

            // Example: a launch count of 4 with no social connection opens the leaderboard; a
            // count of 3 does not.
            if (Stax.Get().m_launchCount % 2 == 0 && !Stax.Get().m_authenticator.IsSocialConnected())
            {
                ShowLB(MenuID.MainScreen);
            }
        }

        if(User.GetRoundCount() > 0)
        {
            UniRate.Instance.ManuallyTryToPrompt();
        }
    }

    public void ShowMainScreen()
    {
        // CheckFacebookPopup is the completion callback, so it runs after the main screen has
        // finished opening.
        m_PlayScreen.OpenMenu(MenuID.MainScreen, CheckFacebookPopup);
    }

    public void ShowIAPs()
    {
        ShowIAPs(MenuID.MainScreen);
    }

    public void ShowIAPs(MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_IAPStore.OpenMenu(previous);
        });
    }

    public void StartNextChallenge()
    {
        GDChallenge challenge = null;
        // Picks the first challenge in data order that has no stars. If every challenge has stars,
        // challenge stays null and the start screen receives null.
        foreach (GDChallenge data in Stax.Get().m_data.m_dataStore.Challenges.GetEntities())
        {
            if (data.GetStarCount() <= 0)
            {
                challenge = data;
                break;
            }
        }

        ShowStartScreen(MenuID.MainScreen, challenge);
    }

    public void ShowStartScreen()
    {
        ShowStartScreen(MenuID.MainScreen);
    }

    public void ShowStartScreen(MenuID previous, GDChallenge challengeData = null)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_startScreen.OpenMenu(previous);
            // OpenMenu runs before SetChallenge, so the challenge is assigned after the show has
            // begun.
            m_startScreen.SetChallenge(challengeData);
        });
    }

    public void ShowChallenges()
    {
        ShowChallenges(MenuID.MainScreen);
    }

    public void ShowChallenges(MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_Challenges.OpenMenu(previous);
        });
    }
    public void ShowChallengeDetails(GDChallenge challenge, MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            // Setup runs before OpenMenu so the details are filled in before the window shows.
            m_ChallengeDetails.Setup(challenge);
            m_ChallengeDetails.OpenMenu(previous);
        });
    }

    //show pets panel
    public void ShowPets()
    {
        ShowPets(MenuID.MainScreen);
    }
    public void ShowPets(MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_Pets.OpenMenu(previous);
        });
    }

    public void ShowPetDetails(PetData pet, MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_PetDetails.Setup(pet);
            m_PetDetails.OpenMenu(previous);
        });
    }

    public void ShowLB()
    {
        ShowLB(MenuID.MainScreen);
    }
    public void ShowLB(MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_Leaderboards.OpenMenu(previous);
        });
    }

    public void ShowSettings()
    {
        ShowSettings(MenuID.MainScreen);
    }

    public void ShowSettings(MenuID previous)
    {
        m_PlayScreen.Show(false, () =>
        {
            m_Settings.OpenMenu(previous);
        });
    }
}
