/*
 * Owns the StaxDataStore and forwards Initialize and LoadContent to it after the base controller's
 * own steps, so the store follows the controller's lifecycle.
 */
using Tellebex.Library.GameData;
using UnityEngine;

public class StaxDataController : DataStoreController<StaxDataStore>
{
    public StaxDataController()
    {
        m_dataStore = new StaxDataStore();
    }

    public override void Initialize()
    {
        base.Initialize();
        m_dataStore.Initialize();
    }

    public override void LoadContent()
    {
        base.LoadContent();
        m_dataStore.LoadContent();
    }
}
