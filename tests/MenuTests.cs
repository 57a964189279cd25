/*
 * Exercises the pets, challenges, leaderboard, store and console screens on a launched TestHost.
 * Open presses a UI method and then runs one second, Give issues GiveItem console commands and
 * Consume uses up pet rounds. Active and Shown read which components or stars are visible. Pet
 * state is set directly through PetData and the user's SelectedPets list, and then the screens'
 * texts, colours and button states are compared. Forage timing moves GSServer.ClockOffset and
 * refreshes account details instead of waiting the full time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Requests;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The menus' jobs: pets, challenges, leaderboards, store and console, run through the
/// example's scenes, and the rules they rest on.
/// </summary>
public class MenuTests
{
    readonly TestHost host = new TestHost();

    static PetData Pet(string reference) => Stax.Get().m_pets.Get(reference);

    static GDChallenge Challenge(string reference) => Stax.Get().m_data.m_dataStore.Challenges.Get(reference);

    /// <summary>
    /// Returns the T component of every object that is active in the hierarchy, in Engine.Objects
    /// order, and drops objects without one.
    /// </summary>
    static T[] Active<T>() where T : Component => Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// One bool per star object, true when that star is active; for example, [true, true, false]
    /// means two of three stars shown.
    /// </summary>
    static bool[] Shown(List<GameObject> stars) => stars.Select(s => s.activeSelf).ToArray();

    void Open(string component, string method)
    {
        host.Press(component, method);
        // The extra second lets the transition started by the press finish before the caller
        // inspects the screen.
        host.Run(1);
    }

    void Give(params string[] items)
    {
        foreach (string item in items)
        {
            CommandHandlers.Execute("GiveItem " + item);
        }
    }

    static void Consume(PetData pet, int rounds)
    {
        for (int i = 0; i < rounds; i++)
        {
            // Each call uses up one playable round of the pet.
            pet.ConsumeFood(null);
        }
    }

    [Fact]
    public void PetListShowsUndiscoveredReadyTiredForagingAndRecruited()
    {
        host.Launch();
        // The rows set up here are bunny full, cat with all three rounds used, dog one round down
        // and foraging, and fox selected. Row 4 is a pet that was never given, so it stays
        // undiscovered.
        Give("pet_bunny 1", "pet_cat 1", "pet_dog 1", "pet_fox 1");
        Consume(Pet("pet_cat"), 3);
        Consume(Pet("pet_dog"), 1);
        Pet("pet_dog").SendToForage();
        Stax.Get().m_user.SelectedPets.Add(Pet("pet_fox"));
        // Setting the template's selection colour to pure red lets the selected fox row be
        // recognised by its background.
        TestHost.Find<MainMenu>().m_Pets.petUIItemTemplate.m_ColorWhenSelected = new Color(1, 0, 0);

        Open("MainMenu", "ShowPets");
        host.Run(1);
        PetUIItem[] items = Enumerable.Range(0, 5).Select(i => TestHost.Find<PetUIItem>(i)).ToArray();
        Assert.Equal("3/3", items[0].m_PlayableRoundsRemainingText.text);
        Assert.False(items[0].m_FoodCostView.activeSelf);
        Assert.True(items[1].m_FoodCostView.activeSelf);
        // A tired pet shows its feeding cost of 150; a full pet hides the cost view.
        Assert.Equal("150", items[1].m_FoodCostText.text);
        Assert.Equal("0/3", items[1].m_PlayableRoundsRemainingText.text);
        // A foraging pet's name shows its remaining forage time. The dog has four rounds, so one
        // consume leaves 3/4.
        Assert.StartsWith("3h 59m", items[2].m_PetName.text);
        Assert.Equal("3/4", items[2].m_PlayableRoundsRemainingText.text);
        Assert.Equal(new Color(1, 0, 0), items[3].m_BackgroundImage.color);
        Assert.True(items[4].unknownImage.gameObject.activeSelf);
        Assert.False(items[4].PetContainer.activeSelf);
    }

    [Fact]
    public void StartScreenRemindsOfATiredPetThePlayerCanJustFeed()
    {
        host.Launch();
        // 150 coins is exactly the cat's feeding cost, so the reminder appears for a tired pet the
        // player can afford to feed.
        Give("pet_cat 1", "coins 150");
        Consume(Pet("pet_cat"), 3);
        Open("MainMenu", "ShowStartScreen");
        Assert.True(TestHost.Find<StartScreenUI>().PetReminderView.activeSelf);
    }

    [Fact]
    public void FedPetIsRecruitedAndSpendsARoundInTheNextRound()
    {
        host.Launch();
        // 200 coins minus the 150 feeding cost leaves 50, and feeding restores one round, from 0/3
        // to 1/3.
        Give("pet_cat 1", "coins 200");
        PetData cat = Pet("pet_cat");
        Consume(cat, 3);
        Open("MainMenu", "ShowPets");
        // Rows keep a fixed pet order whether a pet is owned or not, so the cat stays at index 1
        // even when it is the only pet owned.
        Open("PetUIItem#1", "OnClick");
        PetDetails details = TestHost.Find<PetDetails>();
        Assert.Equal("CAT IS TOO HUNGRY TO HOP!", details.description.text);
        // With no rounds left, the cat cannot be recruited until it is fed.
        Assert.False(details.m_RecruitButton.interactable);

        host.Press("PetDetails", "FeedPet");
        Assert.Equal(50, Stax.Get().m_user.softCurrency);
        Assert.Equal("1/3", details.m_PlayableRoundsRemainingText.text);
        Assert.Equal("CAT IS READY TO PLAY!", details.description.text);

        Open("PetDetails", "TogglePetSelection");
        // Recruiting leaves the pets screen open and makes the cat the only selected pet.
        Assert.Equal(new[] { cat }, Stax.Get().m_user.SelectedPets);
        Assert.NotNull(TestHost.Find<PetsUI>());

        Open("MainMenu", "ShowStartScreen");
        Open("StartScreenUI", "StartGame");
        Assert.True(TestHost.Find<GameController>().gameActive);
        // Starting a round with the cat selected spends its last round, so it has 0 left and
        // CanPlayRound is false.
        Assert.Equal(0, cat.GetRemainingPlayableRounds());
        Assert.False(cat.CanPlayRound());
    }

    [Fact]
    public void FeedingStopsAtMaxEnergyAndWithTooFewCoinsOpensTheStore()
    {
        host.Launch();
        // 149 coins is one short of the 150 feeding cost.
        Give("pet_bunny 1", "pet_cat 1", "coins 149");
        Consume(Pet("pet_cat"), 1);
        Open("MainMenu", "ShowPets");
        Open("PetUIItem#0", "OnClick");
        PetDetails details = TestHost.Find<PetDetails>();
        // The bunny still has all its rounds, so its feed button is disabled.
        Assert.False(details.m_FeedButton.interactable);

        Open("PetDetails", "BackToPets");
        Open("PetUIItem#1", "OnClick");
        // Feeding without enough coins opens the IAP store and changes nothing: coins stay at 149
        // and the cat keeps 2 rounds.
        Open("PetDetails", "FeedPet");
        Assert.NotNull(TestHost.Find<IAPStoreUI>());
        Assert.Equal(149, Stax.Get().m_user.softCurrency);
        Assert.Equal(2, Pet("pet_cat").GetRemainingPlayableRounds());
    }

    [Fact]
    public void NoMoreThanFivePetsAreRecruited()
    {
        host.Launch();
        Give("pet_bunny 1", "pet_cat 1", "pet_dog 1", "pet_fox 1", "pet_panda 1");
        // A PetData built in place brings the selection to five without using the panda, so the
        // panda would be the sixth.
        PetData extra = new PetData("pet_soupy", "soupy", 3, 0, 2, 0, 14, 0, 1, 1, "#fdff33");
        List<PetData> selected = Stax.Get().m_user.SelectedPets;
        selected.AddRange(new[] { Pet("pet_bunny"), Pet("pet_cat"), Pet("pet_dog"), Pet("pet_fox"), extra });
        Open("MainMenu", "ShowPets");
        Open("PetUIItem#4", "OnClick");

        // With five already selected, the toggle for the panda is refused.
        host.Press("PetDetails", "TogglePetSelection");
        Assert.DoesNotContain(Pet("pet_panda"), selected);

        // Removing the extra pet frees a slot, so the same toggle now adds the panda and the count
        // is five again.
        selected.Remove(extra);
        host.Press("PetDetails", "TogglePetSelection");
        Assert.Equal(5, selected.Count);
        Assert.Contains(Pet("pet_panda"), selected);
    }

    [Fact]
    public void ForagingPetIsBusyUntilItsTimeIsUpThenComesBackFull()
    {
        host.Launch();
        // After two consumes the bunny has 1 round. 1000 coins would cover feeding, so unchanged
        // coins later show that the feed was blocked.
        Give("pet_bunny 1", "coins 1000");
        PetData bunny = Pet("pet_bunny");
        Consume(bunny, 2);
        Open("MainMenu", "ShowPets");
        Open("PetUIItem#0", "OnClick");
        PetDetails details = TestHost.Find<PetDetails>();

        // The timer starts at "1h ". While the pet forages, feeding and recruiting are both
        // ignored.
        host.Press("PetDetails", "SendToForage");
        Assert.True(details.ForagingContainer.activeSelf);
        Assert.Equal("1h ", details.m_ForageTimer.text);
        host.Press("PetDetails", "FeedPet");
        host.Press("PetDetails", "TogglePetSelection");
        Assert.Equal(1000, Stax.Get().m_user.softCurrency);
        Assert.Empty(Stax.Get().m_user.SelectedPets);

        // Setting the server clock ten seconds short of the hour and refreshing leaves 1 to 10
        // seconds of foraging. The bunny still has its single round.
        GameSparks.Core.GSServer.ClockOffset += TimeSpan.FromSeconds(60 * 60 - 10);
        Stax.Get().m_user.RefreshAccountDetails();
        Assert.InRange(bunny.ForageTimeRemaining(), 1, 10);
        Assert.Equal(1, bunny.GetRemainingPlayableRounds());

        // Eleven seconds pass the end of foraging, and the details view switches back to the ready
        // pet.
        host.Run(11);
        Assert.True(details.DiscoveredContainer.activeSelf);
        Assert.Equal("BUNNY IS READY TO PLAY!", details.description.text);

        Consume(bunny, 1);
        host.Press("PetDetails", "SendToForage");
        Open("PetDetails", "BackToPets");
        // While the pet forages, its row shows the timer instead of its name. Another hour on the
        // server clock, a refresh and two seconds bring back the name and all three rounds.
        PetUIItem item = TestHost.Find<PetUIItem>();
        Assert.NotEqual("Bunny", item.m_PetName.text);
        GameSparks.Core.GSServer.ClockOffset += TimeSpan.FromSeconds(60 * 60);
        Stax.Get().m_user.RefreshAccountDetails();
        host.Run(2);
        Assert.Equal("Bunny", item.m_PetName.text);
        Assert.Equal("3/3", item.m_PlayableRoundsRemainingText.text);
    }

    [Fact]
    public void ChallengeListAndDetailsShowTheStars()
    {
        host.Launch();
        // Two stars on challenge_2 must show as the first two of three star objects, both in its
        // row and in its details.
        Stax.Get().m_inventory.Get<ChallengeData>("challenge").SetChallenge("challenge_2", 2);
        Open("MainMenu", "ShowChallenges");
        // Six challenge rows are active. Row 1 is challenge_2, named Warm Up, with a target of 20.
        Assert.Equal(6, Active<ChallengeItem>().Length);
        ChallengeItem item = TestHost.Find<ChallengeItem>(1);
        Assert.Equal("Warm Up", item.m_Name.text);
        Assert.Equal(new[] { true, true, false }, Shown(item.m_Stars));

        Open("ChallengeItem#1", "OnClick");
        ChallengeDetails details = TestHost.Find<ChallengeDetails>();
        Assert.Equal("Warm Up", details.m_Name.text);
        Assert.Equal("20", details.m_Target.text);
        Assert.Equal(new[] { true, true, false }, Shown(details.m_Stars));
    }

    [Fact]
    public void StartNextChallengeStartsTheFirstWithoutStars()
    {
        host.Launch();
        // challenge_1 has a star and challenge_2 has none, so StartNextChallenge must start
        // challenge_2.
        Stax.Get().m_inventory.Get<ChallengeData>("challenge").SetChallenge("challenge_1", 1);
        Open("MainMenu", "StartNextChallenge");
        Open("StartScreenUI", "StartGame");
        Assert.Same(Challenge("challenge_2"), TestHost.Find<GameController>().m_session.m_currentChallenge);
    }

    [Fact]
    public void ChallengeResultKeepsTheBestStars()
    {
        host.Launch();
        GDChallenge challenge = Challenge("challenge_2");
        // Any completion gives at least one star: a score of 0 gives 1, and 14 shows two stars.
        challenge.SetComplete(0);
        Assert.Equal(1, challenge.GetStarCount());
        challenge.SetComplete(14);
        // OnGameEnded with a challenge returns to that challenge's details.
        TestHost.Find<MainMenu>().OnGameEnded(challenge);
        host.Run(1);
        Assert.Equal(new[] { true, true, false }, Shown(TestHost.Find<ChallengeDetails>().m_Stars));

        // A later, lower score of 3 keeps the two stars, and 20, the target, gives three.
        challenge.SetComplete(3);
        Assert.Equal(2, challenge.GetStarCount());
        challenge.SetComplete(20);
        Assert.Equal(3, challenge.GetStarCount());
    }

    [Fact]
    public void LeaderboardListsTheServersEntriesWithShortenedNames()
    {
        host.Launch();
        // The two-word display name is shortened in the list to the first word plus the initial of
        // the second.
        new ChangeUserDetailsRequest().SetDisplayName("Ada Lovelace").Send(null);
        new LogEventRequest().SetEventKey("TOTALJUMP").SetEventAttribute("JUMPS", 12).Send(null);
        Open("MainMenu", "ShowLB");
        Transform list = TestHost.Find<LeaderboardsUI>().m_resultsContainer.transform;
        // Exactly one row must sit directly under the results container. It is ranked first with
        // the posted score of 12.
        LeaderboardItem entry = Assert.Single(Active<LeaderboardItem>(), i => i.transform.parent == list);
        Assert.Equal("#1", entry.m_RankText.text);
        Assert.Equal("12", entry.m_ScoreText.text);
        Assert.Equal("Ada L", entry.m_UserName.text);
    }

    [Fact]
    public void StoreShowsEachProductAndAnUnpaidPurchaseGrantsNothing()
    {
        host.Launch();
        Open("MainMenu", "ShowIAPs");
        // Three products are listed. The first costs $0.99USD, grants 1,000 and shows no bonus
        // tab; the third shows a +50% bonus.
        Assert.Equal(3, Active<IAPStoreItem>().Length);
        IAPStoreItem first = TestHost.Find<IAPStoreItem>(0), third = TestHost.Find<IAPStoreItem>(2);
        Assert.Equal("$0.99USD", first.m_Cost.text);
        Assert.Equal("1,000", first.m_Quantity.text);
        Assert.False(first.m_bonusTab.activeSelf);
        Assert.Equal("+50%", third.m_bonusValue.text);
        Assert.True(third.m_bonusTab.activeSelf);

        StringWriter log = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(log);
        try
        {
            // Without AnswerPaid set, the purchase is declined. The start and the failure reason
            // are logged, and no coins or spend are recorded.
            host.Press("IAPStoreItem", "OnClick");
        }
        finally
        {
            Console.SetError(stderr);
        }
        // The start log must name the first product's vendorID, which is the item pressed.
        string id = Stax.Get().m_data.m_dataStore.IAPProducts.GetEntities()[0].vendorID;
        Assert.Contains("iap_start {productID=" + id, log.ToString());
        Assert.Contains("status=False, reason=PaymentDeclined", log.ToString());
        Assert.Equal(0, Stax.Get().m_user.softCurrency);
        Assert.Equal(0f, Stax.Get().m_user.AverageSpend());
    }

    [Fact]
    public void PaidPurchaseGrantsThePrizeAndRecordsTheSpend()
    {
        host.Launch();
        Open("MainMenu", "ShowIAPs");
        // With AnswerPaid the purchase succeeds. Buying the third product grants 7500 coins and
        // records a 4.99 spend made today.
        StandardPurchasingModule.AnswerPaid = true;
        host.Press("IAPStoreItem#2", "OnClick");
        Assert.Equal(7500, Stax.Get().m_user.softCurrency);
        Assert.Equal(4.99f, Stax.Get().m_user.AverageSpend());
        Assert.Equal(0, Stax.Get().m_user.DaysSincePurchase());
    }

    [Fact]
    public void UnknownProductFallsBackAndCannotBeBought()
    {
        // Built without a host: an id not in the product list returns the fallback price. Its
        // purchase reports failure through the callback before BuyProductID returns.
        IAP iap = new IAP();
        iap.SetupProducts(new List<GDIAPProduct> { new GDIAPProduct { vendorID = "coins.001", cost = 0.99f } });
        Assert.Equal("fallback", iap.GetLocalizedPrice("unknown", "fallback"));
        bool? answer = null;
        iap.BuyProductID("unknown", success => answer = success);
        Assert.False(answer);
    }

    [Fact]
    public void ConsoleCommandsChangeItemsPetsAndChallenges()
    {
        host.Launch();
        // Execute returns true for a handled command, and giving a pet marks it discovered.
        Assert.True(CommandHandlers.Execute("GiveItem pet_bunny 1"));
        PetData bunny = Pet("pet_bunny");
        Assert.True(bunny.IsDiscovered());

        // ConsumeFoodAllPets takes one round (3 to 2). RecallPets ends foraging and refills to 3.
        CommandHandlers.Execute("ConsumeFoodAllPets");
        Assert.Equal(2, bunny.GetRemainingPlayableRounds());
        bunny.SendToForage();
        CommandHandlers.Execute("RecallPets");
        Assert.False(bunny.IsForaging());
        Assert.Equal(3, bunny.GetRemainingPlayableRounds());

        Challenge("challenge_3").SetComplete(20);
        // ClearChallenges removes stars. ClearItem and ResetPlayer both zero the coins, and
        // ResetPlayer also undiscovers the bunny.
        CommandHandlers.Execute("ClearChallenges");
        Assert.Equal(0, Challenge("challenge_3").GetStarCount());

        Give("coins 40");
        CommandHandlers.Execute("ClearItem coins");
        Assert.Equal(0, Stax.Get().m_user.softCurrency);

        Give("coins 40");
        CommandHandlers.Execute("ResetPlayer");
        Assert.Equal(0, Stax.Get().m_user.softCurrency);
        Assert.False(bunny.IsDiscovered());
    }
}
