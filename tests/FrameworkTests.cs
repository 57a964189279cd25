/*
 * Checks the data tables and the inventory that the Stax singleton exposes once a TestHost has
 * launched. The first test compares the challenge table with the rows in the shipped
 * GDChallenge.json. It then follows every prize, item and pet reference from one table to the
 * next. The second test runs a prize transaction and reads it back through fresh Inventory
 * instances, one for the same user id and one for another. The third wipes PlayerPrefs and
 * relaunches, then checks that the coin count is still there. Each test launches first, because
 * the Stax.Get() reads depend on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Reactor5.Library.Inventory;
using UnityEngine;
using Xunit;

/// <summary>
/// The maker's framework as Stax joins it: tables from the shipped data, and the inventory's
/// transactions, saves per user id and the server's copy.
/// </summary>
public class FrameworkTests
{
    [Fact]
    public void TablesLoadTheShippedRowsAndResolveTheirReferences()
    {
        new TestHost().Launch();
        StaxDataStore store = Stax.Get().m_data.m_dataStore;

        JArray rows = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GDChallenge.json")));
        // Assert.Equal on two sequences compares order as well as content, so GetBaseEntities must
        // return the references in file order.
        Assert.Equal(rows.Select(row => (string)row["reference"]), store.Challenges.GetBaseEntities());
        Assert.Equal((string)rows[1]["challengeName"], store.Challenges.Get((string)rows[1]["reference"]).challengeName);

        GDGameMode mode = store.GameModes.Get("classic");
        // Gathers every prize name from the challenges, the IAP products and the classic mode's
        // four prize fields. A dangling name in any of them fails the next assertion.
        List<string> prizes = store.Challenges.GetEntities().Select(c => c.prize)
            .Concat(store.IAPProducts.GetEntities().Select(p => p.prize))
            .Concat(new[] { mode.landingPrize, mode.perfectMatchPrize, mode.perfectSetPrize, mode.heightLinePrize }).ToList();
        Assert.All(prizes, prize => Assert.NotNull(store.Prizes.Get(prize)));
        Assert.All(store.Prizes.GetEntities().SelectMany(p => p.items), item => Assert.NotNull(store.Items.Get(item.itemName)));
        // Only items whose LinkedTable is GDPetData must resolve to a pet through LinkedEntity;
        // other items are not checked against the pet table.
        Assert.All(store.Items.GetEntities().Where(i => i.LinkedTable == "GDPetData"), item => Assert.NotNull(store.Pets.Get(item.LinkedEntity)));
        // At least one challenge's prize must contain an item that is also a pet.
        Assert.Contains(store.Challenges.GetEntities(), c => store.Prizes.Get(c.prize).items.Any(i => store.Pets.Get(i.itemName) != null));
    }

    [Fact]
    public void PrizeTransactionIsReportedAndSavedForItsUserOnly()
    {
        new TestHost().Launch();
        Stax stax = Stax.Get();
        Inventory inventory = stax.m_inventory;
        int coins = inventory.Quantity("coins");
        Dictionary<string, int> items = stax.m_prizes.Get("prize_challenge_2").GetTransaction();

        StringWriter log = new StringWriter();
        TextWriter stderr = Console.Error;
        // Console.Error is swapped for a StringWriter so the transaction's report can be searched.
        // The finally block puts the real writer back even if Transaction throws.
        Console.SetError(log);
        try
        {
            inventory.Transaction("challenge", "test", items);
        }
        finally
        {
            Console.SetError(stderr);
        }
        // Stars are set after the transaction, so the save read back below must hold both the
        // items and the challenge data.
        inventory.Get<ChallengeData>("challenge").SetChallenge("challenge_2", 3);

        Assert.Equal(coins + items["coins"], inventory.Quantity("coins"));
        Assert.Equal(1, inventory.Quantity("pet_cat"));
        // The logged before and after values bracket the grant. For example, starting from 0 coins
        // with a 200-coin prize, the log reads beforeSoftCurrency=0, afterSoftCurrency=200.
        Assert.Contains("transaction {type=challenge, source=test, beforeSoftCurrency=" + coins + ", afterSoftCurrency=" + (coins + items["coins"]), log.ToString());

        // A new Inventory with the same user id function loads the saved state once it is told the
        // id changed. That shows the transaction was stored under that id.
        Inventory same = new Inventory(stax.GetUserID);
        same.OnUserIDChanged();
        Assert.Equal(coins + items["coins"], same.Quantity("coins"));
        Assert.Equal(1, same.Quantity("pet_cat"));
        Assert.Equal(3, same.Get<ChallengeData>("challenge").GetStars("challenge_2"));

        // A different id must load empty: no pet and no stars.
        Inventory other = new Inventory(() => "another user");
        other.OnUserIDChanged();
        Assert.Equal(0, other.Quantity("pet_cat"));
        Assert.Equal(0, other.Get<ChallengeData>("challenge").GetStars("challenge_2"));
    }

    [Fact]
    public void AccountDetailsBringBackTheServersCopy()
    {
        TestHost host = new TestHost();
        host.Launch();
        // The expected total is taken before the cheat transaction adds 750.
        int coins = Stax.Get().m_inventory.Quantity("coins") + 750;
        Stax.Get().m_inventory.Transaction("cheat", "test", "coins", 750);

        // Deleting PlayerPrefs before relaunching removes the local save, so the 750 coins must
        // come back from somewhere other than PlayerPrefs.
        PlayerPrefs.DeleteAll();
        host.Launch();

        Assert.Equal(coins, Stax.Get().m_inventory.Quantity("coins"));
    }
}
