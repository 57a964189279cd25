/*
 * Game data tables for game modes, pets, IAP products, challenges, prizes and items. Each table is
 * registered under its entity class name, the same names that EntityReference attributes such as
 * "GDPrize" use.
 */
using Tellebex.Library.GameData;
using UnityEngine;

public class StaxDataStore : DataStore
{
    public Table<GDGameMode> GameModes;
    public Table<GDPetData> Pets;
    public Table<GDIAPProduct> IAPProducts;
    public Table<GDChallenge> Challenges;
    public Table<GDPrize> Prizes;
    public Table<GDItem> Items;

    public StaxDataStore()
    {
        // nameof gives the class name, such as "GDGameMode". Each assignment inside the call both
        // stores the table in its field and registers it, so the field and the registry hold the
        // same instance.
        RegisterTable(nameof(GDGameMode), GameModes = new Table<GDGameMode>());
        RegisterTable(nameof(GDPetData), Pets = new Table<GDPetData>());
        RegisterTable(nameof(GDIAPProduct), IAPProducts = new Table<GDIAPProduct>());
        RegisterTable(nameof(GDChallenge), Challenges = new Table<GDChallenge>());
        RegisterTable(nameof(GDPrize), Prizes = new Table<GDPrize>());
        RegisterTable(nameof(GDItem), Items = new Table<GDItem>());
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void LoadContent()
    {
        base.LoadContent();
    }
}
