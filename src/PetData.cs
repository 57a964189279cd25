using System;
using UnityEngine;

/// <summary>
/// One pet: the look and costs of its GDPetData row, with its energy and forage state kept in the
/// inventory item of the same reference. Energy is counted in playable rounds.
/// </summary>
public class PetData
{
    public string reference;
    public string DisplayName;
    public int bodyIndex;
    public int earIndex;
    public int eyeIndex;
    public int mouthIndex;
    public int colorIndex;
    public int materialIndex;
    public string colorHex;
    public int forageTimeInMinutes;
    public int maxEnergy;
    public int foodCost;

    public PetData(string reference, string name, int body, int ear, int eye, int mouth, int color, int material, int maxEnergy, int foodCost, string colorHex)
    {
        this.reference = reference;
        DisplayName = name;
        bodyIndex = body;
        earIndex = ear;
        eyeIndex = eye;
        mouthIndex = mouth;
        colorIndex = color;
        materialIndex = material;
        this.maxEnergy = maxEnergy;
        this.foodCost = foodCost;
        this.colorHex = colorHex;
    }

    public PetData(GDPetData data)
        : this(data.reference, data.DisplayName, data.bodyIndex, data.earIndex, data.eyeIndex, data.mouthIndex, data.colorIndex, data.materialIndex, data.maxEnergy, data.foodCost, data.colorHex)
    {
        forageTimeInMinutes = data.forageTimeInMinutes;
    }

    private PetItem Item()
    {
        return Stax.Get().m_inventory.Get<PetItem>(reference);
    }

    /// <summary>
    /// A pet is discovered once the player owns its item.
    /// </summary>
    public bool IsDiscovered()
    {
        return Stax.Get().m_inventory.Quantity(reference) > 0;
    }

    /// <summary>
    /// Ends a forage whose time is up first, so a returned pet no longer reads as foraging.
    /// </summary>
    public bool IsForaging()
    {
        CheckForageState();
        return Item().GetForageAmount() > 0;
    }

    public bool CanPlayRound()
    {
        return IsDiscovered() && !IsForaging() && GetRemainingPlayableRounds() > 0;
    }

    public int GetCost()
    {
        return foodCost;
    }

    public float GetEnergyLevel()
    {
        return GetRemainingPlayableRounds() / (float)maxEnergy;
    }

    public int GetRemainingPlayableRounds()
    {
        return maxEnergy - Item().GetHunger();
    }

    /// <summary>
    /// Seconds until the forage ends; 0 when not foraging or already due.
    /// </summary>
    public int ForageTimeRemaining()
    {
        PetItem item = Item();
        if (item.GetForageAmount() <= 0)
        {
            return 0;
        }
        return Mathf.Max(0, item.GetForageTimeStamp() + forageTimeInMinutes * 60 - Stax.Get().m_user.GetTime());
    }

    public void CheckForageState()
    {
        PetItem item = Item();
        if (item.GetForageAmount() > 0 && ForageTimeRemaining() <= 0)
        {
            item.AddEnergy(item.GetForageAmount(), foodCost);
            item.SetForageTimeStamp(0, 0);
        }
    }

    /// <summary>
    /// The pet comes back with the food it is missing, so a finished forage refills it.
    /// </summary>
    public void SendToForage()
    {
        Item().SetForageTimeStamp(Stax.Get().m_user.GetTime(), (maxEnergy - GetRemainingPlayableRounds()) * foodCost);
    }

    /// <summary>
    /// Spends one round of energy when the pet has one.
    /// </summary>
    public void ConsumeFood(Action onComplete)
    {
        if (GetRemainingPlayableRounds() > 0)
        {
            Item().AddEnergy(-foodCost, foodCost);
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
