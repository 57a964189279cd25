/*
 * Static debug commands marked CommandHandler, for resetting or editing player state during
 * testing. Inventory changes go through Transaction, tagged "cheat", or are cleared and saved
 * directly. Challenge and pet commands loop over each base entry in the game-data tables and
 * change the matching player data.
 */
using Opencoding.CommandHandlerSystem;
using Reactor5.Library.Inventory;
using GDChallenges = Tellebex.Library.GameData.Table<GDChallenge>;
using GDPets = Tellebex.Library.GameData.Table<GDPetData>;

public class TouchConsoleCommands
{

	[CommandHandler]
	public static void ResetPlayer()
	{
		// Clears every inventory item and saves at once, without going through Transaction.
		Stax.Get().m_inventory.m_items.Clear();
		Stax.Get().m_inventory.Save();
	}

	[CommandHandler]
	public static void GiveItem(string reference, int quantity)
	{
		Inventory inventory = Stax.Get().m_inventory;
		inventory.Transaction("cheat", "GiveItem", reference, quantity);
	}

	[CommandHandler]
	public static void ClearItem(string reference)
	{
		Inventory inventory = Stax.Get().m_inventory;
		// Takes the current count and subtracts it all, so a count of 7 becomes a transaction of
		// -7, leaving zero.
		int decrement = inventory.Quantity(reference);
		Stax.Get().m_inventory.Transaction("cheat", "ClearItem", reference, -decrement);
	}

	[CommandHandler]
	public static void ClearChallenges()
	{
		ChallengeData challengeData = Stax.Get().m_inventory.Get<ChallengeData>("challenge");

		GDChallenges list = Stax.Get().m_data.m_dataStore.Challenges;
		var items = list.GetBaseEntities();
		foreach (var challengeReference in items)
		{
			GDChallenge challenge = list.Get(challengeReference);
			// Sets every base challenge's value to 0 in the inventory entry "challenge".
			challengeData.SetChallenge(challenge.reference, 0);
		}
	}

	[CommandHandler]
	public static void RecallPets()
	{
		ChallengeData challengeData = Stax.Get().m_inventory.Get<ChallengeData>("challenge");

		GDPets pets = Stax.Get().m_data.m_dataStore.Pets;
		var basePets = pets.GetBaseEntities();
		foreach (var petReference in basePets)
		{
			PetItem pet = Stax.Get().m_inventory.Get<PetItem>(petReference);
			// Sets the forage timestamp to 0 and keeps the pet's current forage amount.
			pet.SetForageTimeStamp(0, pet.GetForageAmount());
		}
	}

	[CommandHandler]
	public static void ConsumeFoodAllPets()
	{
		ChallengeData challengeData = Stax.Get().m_inventory.Get<ChallengeData>("challenge");

		GDPets pets = Stax.Get().m_data.m_dataStore.Pets;
		var basePets = pets.GetBaseEntities();
		foreach (var petReference in basePets)
		{
			PetData pet = Stax.Get().m_pets.Get(petReference);
			// Every base pet consumes food, with null passed to ConsumeFood.
			pet.ConsumeFood(null);
		}
	}
}
