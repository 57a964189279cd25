/*
 * Base for menu windows that remember where they were opened from. OpenMenu stores the caller's
 * menu ID and shows the window, and BackToPrevious maps that ID to the MainMenu method that
 * reopens it.
 */
using UnityEngine;

public class MainMenuWindow : WindowUI
{
    public MainMenu m_MainMenu;
    protected MenuID m_previousMenu;

    public virtual void OpenMenu(MenuID previous)
    {
        m_previousMenu = previous;
        Show(true);
    }

    public void BackToPrevious()
    {
        // Only some IDs have cases; any other ID, such as a details screen, falls through to the
        // main screen. The reopened menu gets MainScreen as its own previous menu, so going back
        // twice always ends at the main screen.
        switch (m_previousMenu)
        {
            case MenuID.StartScreen:
                m_MainMenu.ShowStartScreen(); break;
            case MenuID.Leaderboards:
                m_MainMenu.ShowLB(); break;
            case MenuID.Challenges:
                m_MainMenu.ShowChallenges(); break;
            case MenuID.IAPStore:
                m_MainMenu.ShowIAPs(); break;
            case MenuID.Pets:
                m_MainMenu.ShowPets(); break;
            case MenuID.MainScreen:
            default:
                m_MainMenu.ShowMainScreen();
                break;
        }
    }
}
