/*
 * Pet list window that creates one row per pet from a hidden template on its first show and only
 * refreshes the existing rows on later shows. Choosing a row hides the window and then opens that
 * pet's details, with Pets as the back target.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetsUI : MainMenuWindow
{
    public PetUIItem petUIItemTemplate;
    public GameObject Container;

    private List<PetUIItem> pets = new List<PetUIItem>();

    public override void OnShowStart()
    {
        base.OnShowStart();

        // Hidden on every show start so the template itself never appears among the rows.
        petUIItemTemplate.gameObject.SetActive(false);

        // The pet collection is read only while no rows exist, so later shows reuse the same rows.
        if (pets.Count == 0)
        {
            foreach (var petData in Stax.Get().m_pets.GetAll())
            {
                // Passing false keeps the template's local position, rotation and scale under the
                // container.
                PetUIItem pet = Instantiate(petUIItemTemplate, Container.transform, false);
                pet.gameObject.SetActive(true);
                pet.Setup(petData, this);
                pets.Add(pet);
            }
        }
        else //pets already owned, just need to refresh. no need to redraw anything
        {
            foreach (PetUIItem pet in pets)
            {
                pet.Refresh();
            }
        }
    }

    public void GoToPetDetail(PetData pet)
    {
        Hide(() =>
        {
            m_MainMenu.ShowPetDetails(pet, MenuID.Pets);
        });
    }

    public void BackToMainMenu()
    {
        Hide(() =>
        {
            BackToPrevious();
        });
    }
}
