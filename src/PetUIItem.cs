/*
 * Draws one pet's tile in the pets list. Setup binds the pet and its parent list, and Refresh
 * rebuilds the tile from scratch each time: it hides every optional part, then shows only what the
 * pet's state needs. Undiscovered pets show a placeholder, and available pets are awake with
 * animations. Tired pets sleep and show either their food cost or, while foraging, a name line
 * that is rewritten as a countdown. A pet found among the user's selected pets gets the selected
 * background over any other colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetUIItem : MonoBehaviour
{
    public Text m_PetName;
    public CharacterGenerator m_CharacterGenerator;
    public CharacterView m_CharacterView;
    public Image m_BackgroundImage;
    public Color m_ColorWhenUndiscovered;
    public Color m_ColorWhenTired;
    public Color m_ColorWhenAvailable;
    public Color m_ColorWhenSelected;
    public GameObject m_EnergyView;
    public Image m_EnergyBarFill;
    public Text m_PlayableRoundsRemainingText;
    public GameObject m_FoodCostView;
    public Text m_FoodCostText;
    public VFXController m_VFXController;

    private PetData m_pet;
    public Image unknownImage;
    public Image tiredImage;
    public GameObject PetContainer;
    public GameObject PetSelectedIcon;
    bool isSelected = false;
    private PetsUI m_uiParent;
    /// <summary>
    /// Seconds until the countdown text is next rewritten. Update counts it down only while the pet
    /// is foraging or the value is still positive.
    /// </summary>
    private float m_fTimeUntilRefresh = 0.0f;


    /// <summary>
    /// Must run before the tile's first Update, since Update and Refresh read the pet stored here.
    /// </summary>
    public void Setup(PetData pet, PetsUI uiParent)
    {
        m_uiParent = uiParent;
        m_pet = pet;
        m_PetName.text = pet.DisplayName;
        m_CharacterGenerator.SetPet(pet.bodyIndex, pet.earIndex, pet.eyeIndex, pet.mouthIndex, pet.colorIndex, pet.materialIndex, pet.colorHex);
        Refresh();
    }

    public void Refresh()
    {
        m_PetName.text = m_pet.DisplayName;
        // A zero timer makes Update write the countdown on the very next frame when the pet is
        // foraging.
        m_fTimeUntilRefresh = 0.0f;
        // Everything optional starts hidden, so each branch below only switches on its own parts.
        PetContainer.gameObject.SetActive(false);
        unknownImage.gameObject.SetActive(false);
        tiredImage.gameObject.SetActive(false);
        m_EnergyView.SetActive(false);
        m_FoodCostView.SetActive(false);
        m_PetName.gameObject.SetActive(false);

        if (!m_pet.IsDiscovered())
        {
            unknownImage.gameObject.SetActive(true);
            m_BackgroundImage.color = m_ColorWhenUndiscovered;
            m_PetName.gameObject.SetActive(true);
        }
        else
        {

            PetContainer.gameObject.SetActive(true);

            if (!m_pet.CanPlayRound())
            {
                m_BackgroundImage.color = m_ColorWhenTired;
                m_CharacterView.randomizeAnimations = false;
                // A tired pet that is not foraging shows its food cost in place of its name.
                if (!m_pet.IsForaging())
                {                   
                    m_CharacterView.SetAsleep(true);
                    m_PetName.gameObject.SetActive(false);
                    m_FoodCostView.SetActive(true);
                    m_FoodCostText.text = m_pet.foodCost.ToString();
                }
                else
                {
                    // The name line stays visible because RefreshForageTimers writes the countdown
                    // into it.
                    m_CharacterView.SetAsleep(true);
                    m_PetName.gameObject.SetActive(true);
                    m_FoodCostView.SetActive(false);
                }
            }
            else
            {
                m_BackgroundImage.color = m_ColorWhenAvailable;
                m_CharacterView.randomizeAnimations = true;
                m_CharacterView.SetAsleep(false);
                m_PetName.gameObject.SetActive(true);
            }
            m_EnergyView.SetActive(true);
            m_EnergyBarFill.fillAmount = m_pet.GetEnergyLevel();
            // For example, 2 remaining rounds and a maxEnergy of 5 read as "2/5".
            m_PlayableRoundsRemainingText.text = m_pet.GetRemainingPlayableRounds().ToString() + "/" + m_pet.maxEnergy.ToString();
        }

        // If our pet is selected, make the background a nice jumping colour.
        User user = Stax.Get().m_user;
        isSelected = false;

        // Pets are matched on their reference field rather than on the PetData objects themselves.
        foreach (PetData selectedPet in user.SelectedPets)
        {
            if (selectedPet.reference == m_pet.reference)
            {
                isSelected = true;
                break;
            }
        }
        
        // Applied last, so the selected colour overrides the undiscovered, tired or available
        // colour set above.
        if (isSelected)
        {
            m_BackgroundImage.color = m_ColorWhenSelected;
        }

    }

    public void OnClick()
    {
        m_uiParent.GoToPetDetail(m_pet);
    }
    
    public void RefreshForageTimers()
    {
        m_fTimeUntilRefresh = 1.0f;
        // Once the forage has ended, Refresh redraws the tile and zeroes the timer, which stops
        // Update from calling back here.
        if (!m_pet.IsForaging())
        {
            Refresh();
            return;
        }
        System.TimeSpan ts = new System.TimeSpan(0, 0, m_pet.ForageTimeRemaining());


        // The remaining time is taken as seconds. For example, 3725 s gives "1h 2m 5s ". Zero
        // minutes or seconds are left out, but hours always appear, so 45 s reads "0h 45s ".
        int iHours = Mathf.FloorToInt((float)ts.TotalHours);
        string text = iHours + "h ";
        int iMinutes = Mathf.FloorToInt((float)ts.TotalMinutes - iHours * 60);
        if (iMinutes > 0)
        {
            text += iMinutes + "m ";
        }
        int iSeconds = Mathf.FloorToInt((float)ts.TotalSeconds - iMinutes * 60 - iHours * 60 * 60);
        if (iSeconds > 0)
        {
            text += iSeconds + "s ";
        }
        m_PetName.text = text;

    }

    /// <summary>
    /// Foraging pets tick, and once more after the forage ends to redraw; the countdown text is
    /// rewritten at most once per second.
    /// </summary>
    private void Update()
    {
        if (m_pet.IsForaging() || m_fTimeUntilRefresh > 0.0f)
        {
            m_fTimeUntilRefresh -= Time.deltaTime;
            if (m_fTimeUntilRefresh <= 0.0f)
            {
                RefreshForageTimers();
            }
        }
    }

}
