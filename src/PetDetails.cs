/*
 * Detail screen for a single pet. Setup stores the pet, builds its look on the character generator
 * and calls Refresh, which rebuilds every element from the pet's state. That covers the active
 * panel, button availability, costs, description, energy bar, sleep animation and the selection
 * marker. While the pet forages, Update redraws the remaining time once per second, and a full
 * Refresh runs once foraging ends with the foraging panel still showing. Feed, forage and recruit
 * actions change the pet or the inventory and then refresh. Feeding without enough soft currency
 * opens the store instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PetDetails : MainMenuWindow
{
    public GameController m_gameController;

    public Text description;
    public Text RecruitText;
    public CharacterGenerator m_CharacterGenerator;
    public CharacterView m_CharacterView;
    public GameObject PetContainer;

    public GameObject m_EnergyView;
    public Image m_EnergyBarFill;
    public Text m_PlayableRoundsRemainingText;

    public VFXController m_VFXController;
    /// <summary>
    /// Set by Setup and dereferenced by Refresh, Update and the actions, so Setup must run before
    /// this object becomes active.
    /// </summary>
    private PetData m_pet;

    //pet details
    public GameObject DiscoveredContainer;

    //when undiscovered
    public GameObject UndiscoveredContainer;
    public GameObject ForagingContainer;
    public Text m_ForageCost;
    public Text m_ForageTimer;

    //when discovered
    public Button m_FeedButton;
    public Button m_ForageButton;
    public Button m_RecruitButton;
    public Text m_FoodCost;
    public Image m_SelectedImage;

    /// <summary>
    /// Recomputed by each Refresh; TogglePetSelection reads it to choose between adding and
    /// removing the pet.
    /// </summary>
    bool isSelected;

    /// <summary>
    /// Seconds until the next timer redraw; each redraw resets it to 1.
    /// </summary>
    float m_fTimeUntilRefresh = 1f;

    public void Setup(PetData pet)
    {
        m_pet = pet;
        m_CharacterGenerator.SetPet(pet.bodyIndex, pet.earIndex, pet.eyeIndex, pet.mouthIndex, pet.colorIndex, pet.materialIndex, pet.colorHex);
        Refresh();
    }

    public void Refresh()
    {
        bool canPlayRound = m_pet.CanPlayRound();

        // The three panels exclude one another: the foraging and discovered panels need a
        // discovered pet, and the undiscovered panel covers the rest.
        ForagingContainer.SetActive(m_pet.IsDiscovered() && m_pet.IsForaging());
        DiscoveredContainer.SetActive(m_pet.IsDiscovered() && !m_pet.IsForaging());
        UndiscoveredContainer.SetActive(!m_pet.IsDiscovered());

        // Feeding and foraging are enabled only while energy is below full, which is 1.
        m_FeedButton.interactable = m_pet.GetEnergyLevel() < 1f;
        m_ForageButton.interactable = m_pet.GetEnergyLevel() < 1f;
        m_RecruitButton.interactable = m_pet.CanPlayRound();

        m_FoodCost.text = m_pet.foodCost.ToString("N0");

        // Example: a forageTimeInMinutes of 90 gives 1 hour, 30 minutes and 0 seconds, so the text
        // is "1h 30m ". The hours part always appears, even when it is 0.
        TimeSpan interval = new TimeSpan(0, m_pet.forageTimeInMinutes, 0);
        int hours = Mathf.FloorToInt((float)interval.TotalHours);
        string timerString = hours + "h ";
        int minutes = Mathf.FloorToInt((float)interval.TotalMinutes - (hours * 60));
        if (minutes > 0) timerString += minutes + "m ";
        int seconds = Mathf.FloorToInt((float)interval.TotalSeconds - (minutes * 60) - (hours * 60 * 60));
        if (seconds > 0) timerString += seconds + "s ";
        m_ForageCost.text = timerString;

        string descriptionString = string.Empty;
        if (canPlayRound)
        {
            descriptionString = m_pet.DisplayName + " is ready to play!";
        }
        else if (m_pet.IsDiscovered())
        {
            // Runs before IsForaging is read, so the foraging-or-hungry choice uses the state
            // after this check.
            m_pet.CheckForageState();
            if (m_pet.IsForaging())
            {
                descriptionString = m_pet.DisplayName + " is foraging for food!";
            }
            else
            {
                descriptionString = m_pet.DisplayName + " is too hungry to hop!";
            }
        }

        // An undiscovered pet gets an empty description.
        description.text = descriptionString.ToUpper();

        RecruitText.text = "BRING " + m_pet.DisplayName.ToUpper() + " ON YOUR NEXT ROUND";

        //setup pet display
        PetContainer.gameObject.SetActive(false);
        // The pet display and energy bar are hidden first and re-enabled only for discovered pets.
        m_EnergyView.SetActive(false);

        if (m_pet.IsDiscovered())
        {
            PetContainer.gameObject.SetActive(true);

            if (!m_pet.CanPlayRound())
            {
                m_CharacterView.randomizeAnimations = false;
                m_CharacterView.SetAsleep(true);
            }
            else
            {
                m_CharacterView.randomizeAnimations = true;
                m_CharacterView.SetAsleep(false);
            }

            m_EnergyView.SetActive(true);
            m_EnergyBarFill.fillAmount = m_pet.GetEnergyLevel();
            // Shows rounds left over maximum energy, for example "3/5".
            m_PlayableRoundsRemainingText.text = m_pet.GetRemainingPlayableRounds().ToString() + "/" + m_pet.maxEnergy.ToString();
        }

        User user = Stax.Get().m_user;
        isSelected = false;
        foreach (PetData querypet in user.SelectedPets)
        {
            if (querypet == m_pet)
            {
                isSelected = true;
                break;
            }
        }

        m_SelectedImage.gameObject.SetActive(isSelected);

        if (m_pet.IsForaging())
        {
            // Fills in the timer text at once instead of waiting up to a second for Update.
            RefreshForageTimers();
        }
    }

    public void RefreshForageTimers()
    {
        m_fTimeUntilRefresh = 1f;

        // When foraging has ended but the foraging panel still shows, a full Refresh swaps the
        // panels instead of redrawing the timer.
        if (!m_pet.IsForaging() && ForagingContainer.gameObject.activeSelf)
        {
            Refresh();
            return;
        }

        // The remaining time is read as seconds. Example: 3725 gives 1 hour, 2 minutes and 5
        // seconds, shown as "1h 2m 5s ".
        TimeSpan interval = new TimeSpan(0, 0, m_pet.ForageTimeRemaining());
        int hours = Mathf.FloorToInt((float)interval.TotalHours);
        string timerString = hours + "h ";
        int minutes = Mathf.FloorToInt((float)interval.TotalMinutes - (hours * 60));
        if (minutes > 0) timerString += minutes + "m ";
        int seconds = Mathf.FloorToInt((float)interval.TotalSeconds - (minutes * 60) - (hours * 60 * 60));
        if (seconds > 0) timerString += seconds + "s ";
        m_ForageTimer.text = timerString;
    }

    void Update()
    {
        // Also ticks while the foraging panel stays active after foraging stops, so
        // RefreshForageTimers can detect the change.
        if (m_pet.IsForaging() || ForagingContainer.activeSelf)
        {
            m_fTimeUntilRefresh -= Time.deltaTime;
            if (m_fTimeUntilRefresh <= 0)
            {
                RefreshForageTimers();
            }
        }
    }

    public void TogglePetSelection()
    {
        // No selection change is made while the pet has forage time remaining.
        if(m_pet.ForageTimeRemaining() > 0)
        {
            return;
        }

        User user = Stax.Get().m_user;
        if (m_pet.IsDiscovered() && m_pet.CanPlayRound())
        {
            // At most five pets can be selected, and adding one also logs the action and returns
            // to the pet list. The else branch also runs when five are already selected and this
            // pet is not among them.
            if (!isSelected && user.SelectedPets.Count < 5)
            {
                user.SelectedPets.Add(m_pet);
                Stax.Get().m_analytics.LogPetAction("pet", m_pet.reference, "recruit");
                BackToPets();
            }
            else
            {
                user.SelectedPets.Remove(m_pet);
            }
        }

        // Refresh runs even after BackToPets has started hiding the window.
        Refresh();
    }

    public void FeedPet()
    {
        if (m_pet.ForageTimeRemaining() > 0)
        {
            return;
        }

        Reactor5.Library.Inventory.Inventory inventory = Stax.Get().m_inventory;
        if (m_pet.IsDiscovered())
        {
            // Feeding requires the soft currency balance to cover foodCost; an undiscovered pet is
            // not fed.
            int softCurrency = inventory.Quantity(inventory.SoftCurrency());
            if (softCurrency >= m_pet.foodCost)
            {
                PetItem item = inventory.Get<PetItem>(m_pet.reference);

                // The price is passed as a negative quantity, so a foodCost of 50 removes 50 soft
                // currency. The same foodCost is then passed as both arguments to AddEnergy.
                inventory.Transaction("pet", "feed", inventory.SoftCurrency(), -m_pet.foodCost);
                item.AddEnergy(m_pet.foodCost, m_pet.foodCost);

                Refresh();
                m_VFXController.SpawnFoodExplosion(m_CharacterView.transform.position);
                Stax.Get().m_analytics.LogPetAction("pet", m_pet.reference, "feed");
                Refresh();
            }
            else
            {
                // The store is opened with Pets as its previous menu, so backing out of it lands
                // on the pet list, not on this details screen.
                Hide(() =>
                {
                    m_MainMenu.ShowIAPs(MenuID.Pets);
                });
            }
        }
    }

    public void SendToForage()
    {
        // Nothing here checks energy or discovery; only the forage button's interactable state,
        // set in Refresh, limits this call.
        m_pet.SendToForage();

        Stax.Get().m_analytics.LogPetAction("pet", m_pet.reference, "forage");
        Refresh();
    }

    public void BackToPets()
    {
        Hide(() =>
        {
            m_MainMenu.ShowPets();
        });
    }

    public void GoToChallenges()
    {
        Hide(() =>
        {
            m_MainMenu.ShowChallenges(MenuID.Pets);
        });
    }
}
