/*
 * Data row for an in-app purchase product: display name, store ID, cost, art paths, bonus text and
 * a GDPrize reference.
 */
using UnityEngine;
using Tellebex.Library.GameData;

public class GDIAPProduct : Entity
{
    public string productName = "Beefy Biscuits";
    public string vendorID = "com.tellebex.stax.001";
    public float cost = 1.99f;
    public string prefabPath;
    public string iconPath;
    public string bonusText;
    [EntityReference("GDPrize")]
    public string prize;
}
