/*
 * Builds a new GameMode for a reference. It fetches the GDGameMode row from the data store's
 * GameModes table and resolves the row's prizes through the shared Prizes.
 */
using Tellebex.Core;
using UnityEngine;

public class GameModes : ReactorController
{
    private StaxDataController m_dataController;
    private Prizes m_prizes;
    public GameModes(StaxDataController dataController, Prizes prizes)
    {
        m_dataController = dataController;
        m_prizes = prizes;
    }

    public GameMode Get(string reference)
    {
        return new GameMode(m_dataController.m_dataStore.GameModes.Get(reference), m_prizes);
    }
}
