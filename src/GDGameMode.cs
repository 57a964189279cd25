/*
 * Game-mode data row holding a height-line multiplier and four references into the GDPrize table,
 * which GameMode resolves into Prize objects.
 */
using Tellebex.Library.GameData;

public class GDGameMode : Entity
{
    public int heightLineMultiplier;
    [EntityReference("GDPrize")]
    public string heightLinePrize;
    [EntityReference("GDPrize")]
    public string perfectMatchPrize;
    [EntityReference("GDPrize")]
    public string perfectSetPrize;
    [EntityReference("GDPrize")]
    public string landingPrize;
}
