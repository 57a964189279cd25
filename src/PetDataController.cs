using System.Collections.Generic;

/// <summary>
/// Holds one PetData per GDPetData row, built once the data controller (registered earlier) has
/// loaded its tables.
/// </summary>
public class PetDataController : ReactorController
{
    private StaxDataController m_dataController;
    private List<PetData> m_pets = new List<PetData>();

    public PetDataController(StaxDataController dataController)
    {
        m_dataController = dataController;
    }

    public override void LoadContent()
    {
        base.LoadContent();
        m_pets = m_dataController.m_dataStore.Pets.GetEntities().ConvertAll(row => new PetData(row));
    }

    public List<PetData> GetAll()
    {
        return m_pets;
    }

    public PetData Get(string reference)
    {
        return m_pets.Find(pet => pet.reference == reference);
    }
}
