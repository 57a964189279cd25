/*
 * Turns a prize reference into a Prize wrapping the matching row from the data store's Prizes
 * table; every call creates a new wrapper.
 */
using Tellebex.Core;
using UnityEngine;

public class Prizes : ReactorController
{
    private StaxDataController m_dataController;
    public Prizes(StaxDataController dataController)
    {
        m_dataController = dataController;
    }

    public Prize Get(string reference)
    {
        return new Prize(m_dataController.m_dataStore.Prizes.Get(reference));
    }
}
