using BaseReactorItems;
using UnityEngine;

/// <summary>
/// A pet's saved state: the rounds it has used up since it was last full (so a new pet starts
/// full), and the start time and food of its current forage.
/// </summary>
public class PetItem : MetadataItem
{
    /// <summary>
    /// Gives food worth food / foodPerRound rounds; the pet never gets fuller than full.
    /// </summary>
    public void AddEnergy(int food, int foodPerRound)
    {
        SetInt("hunger", Mathf.Max(0, GetHunger() - food / foodPerRound));
    }

    public int GetHunger()
    {
        return GetInt("hunger", 0);
    }

    public void SetForageTimeStamp(int timeStamp, int forageAmount)
    {
        SetInt("forageTime", timeStamp);
        SetInt("forageAmount", forageAmount);
    }

    public int GetForageTimeStamp()
    {
        return GetInt("forageTime", 0);
    }

    public int GetForageAmount()
    {
        return GetInt("forageAmount", 0);
    }
}
