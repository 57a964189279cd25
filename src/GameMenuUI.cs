/*
 * In-game menu whose buttons hide it and, once it is hidden, unpause the game; Quit also stops the
 * game after unpausing.
 */
using UnityEngine;

public class GameMenuUI : WindowUI
{
    public GameController m_gameController;

    public void Quit()
    {
        Hide(() =>
        {
            m_gameController.Pause(false);
            m_gameController.StopGame();
        });
    }

    public void Resume()
    {
        Hide(() =>
        {
            m_gameController.Pause(false);
        });
    }
}
