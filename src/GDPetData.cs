/*
 * Pet data row implementing ItemInterface, so a GDItem can link to it. It holds appearance
 * indices, a color hex, and forage (1440 minutes, 24 hours), energy and food defaults.
 */
using UnityEngine;
using Tellebex.Library.GameData;

public class GDPetData : Entity, ItemInterface
{
    public string DisplayName;
    public int bodyIndex;
    public int earIndex;
    public int eyeIndex;
    public int mouthIndex;
    public int colorIndex;
    public int materialIndex;
    public string colorHex;
    public int forageTimeInMinutes = 1440;
    public int maxEnergy = 1;
    public int foodCost = 100;
}
