/*
 * Plays rounds through the scenes and checks landing, scoring, pausing, powerups, pets,
 * challenges, ads and level sequencing. Start launches the host, opens the start screen and calls
 * a start method. Land polls for the swinging block and taps once it is close enough to centre,
 * then waits for the result. The expected coin counts add up the prizes the landings earn: 1 per
 * landing, 5 more for a perfect, 25 for five perfects in a row and 10 for every tenth block. The
 * last test reads a level asset directly and needs no host.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The round's jobs and the rules they rest on, played through the example's scenes.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Game seconds before the block centres at which a tap lands: after its turn, or before it.
    /// </summary>
    const float Perfect = 0.7f, Good = 1.0f;

    readonly TestHost host = new TestHost();
    /// <summary>
    /// Set by Start, or by tests that launch on their own; Land reads the session speed from it.
    /// </summary>
    GameController game;

    static int Coins => Stax.Get().m_inventory.Quantity("coins");

    static StackBlock Swinging()
    {
        // Landed blocks have wasTouched set, so the first untouched active block is the one in
        // motion. The result is null before one spawns.
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<StackBlock>())
            .FirstOrDefault(b => b != null && !b.wasTouched);
    }

    void Open(string component, string method, string arg = null)
    {
        host.Press(component, method, arg);
        host.Run(1);
    }

    void Start(string method = "StartGame")
    {
        host.Launch();
        game = TestHost.Find<GameController>();
        Open("MainMenu", "ShowStartScreen");
        Open("StartScreenUI", method);
    }

    /// <summary>
    /// Taps when the swinging block is `lead` game seconds from its centre, then lets it land.
    /// </summary>
    void Land(float lead)
    {
        // Polls for up to 600 steps of Program.Step. m_fTimeToCenter falls by m_currentSpeed per
        // game second, so the threshold scales the lead by the speed; at speed 1.1, a Perfect lead
        // of 0.7 taps at 0.77 or less.
        for (int i = 0; i < 600; i++)
        {
            StackBlock block = Swinging();
            if (block != null && block.m_fTimeToCenter <= lead * game.m_session.m_currentSpeed)
            {
                host.Tap();
                // One second after the tap lets the block land and the prizes be paid before the
                // caller asserts.
                host.Run(1);
                return;
            }
            host.Run(Program.Step);
        }
        Assert.Fail("no block came");
    }

    void LandAll(int count, float lead)
    {
        for (int i = 0; i < count; i++)
        {
            Land(lead);
        }
    }

    [Fact]
    public void ClassicRoundStacksBlocksAndEndsBackAtTheMenu()
    {
        Start();
        // Unity objects convert to bool, true when present, so these lines check that the menu is
        // gone and that a block is swinging.
        Assert.False(TestHost.Find<MainMenu>());
        Assert.True(game.m_HUD.activeSelf);
        Assert.True(Swinging());
        LandAll(3, Perfect);
        // Each block lifts the character one unit above 0.25, so three landings give 3.25. Three
        // perfects pay 3 × (1 + 5) = 18 coins.
        Assert.Equal(3.25f, game.m_character.transform.position.y, 2);
        Assert.Equal(3 * (1 + 5), Coins);

        // With no tap the next block ends the round. Four seconds later the play screen is back,
        // with a high score of 3 and one round counted.
        host.Run(4);
        Assert.True(TestHost.Find<PlayUI>());
        Assert.False(game.m_HUD.activeSelf);
        Assert.False(TestHost.Find<StackBlock>());
        Assert.Equal(3, User.GetHighScore());
        Assert.Equal(1, User.GetRoundCount());
        long score = 0;
        Stax.Get().m_leaderboards.GetUserLeaderboard("TOTALJUMP_ALLTIME", e => score = e.Score);
        Assert.Equal(3, score);
    }

    [Fact]
    public void EasyRoundStartsWithOneTimeDilationReady()
    {
        // The easy start grants one powerup before any landing.
        Start("StartEasyGame");
        Assert.True(game.gameActive);
        Assert.Equal(1, game.m_powerupView.GetPowerupCount());
    }

    [Fact]
    public void ChallengeRoundPlaysFromItsSequenceAtItsSpeedAndPaysItsPrize()
    {
        host.Launch();
        game = TestHost.Find<GameController>();
        Open("MainMenu", "ShowChallenges");
        Open("ChallengeItem#1", "OnClick");
        Open("ChallengeDetails", "StartChallenge");
        host.Press("StartScreenUI", "StartGame");
        // Steps until the first block appears so that its starting distance can be read before any
        // tap.
        while (!Swinging())
        {
            host.Run(Program.Step);
        }
        GDChallenge challenge = game.m_session.m_currentChallenge;
        Assert.Equal("challenge_2", challenge.reference);
        // The block starts 1.9 from centre and half a second later is 0.5 × 1.1 = 0.55 closer, so
        // this challenge runs at speed 1.1.
        Assert.Equal(1.9f, Swinging().m_fTimeToCenter, 3);
        host.Run(0.5f);
        Assert.Equal(1.9f - 0.5f * 1.1f, Swinging().m_fTimeToCenter, 2);
        // Nineteen landings, one short of the target of 20, earn no stars and no prize view. The
        // twentieth gives three stars.
        LandAll(19, Perfect);
        Assert.Equal(0, challenge.GetStarCount());
        Assert.False(TestHost.Find<PrizeView>());

        Land(Perfect);
        Assert.Equal(3, challenge.GetStarCount());
        Assert.Equal(1, Stax.Get().m_inventory.Quantity("pet_cat"));
        // 200 from the challenge prize, which also grants the cat. Add 20 perfect landings at 6,
        // four perfect sets at 25 and two height lines at 10: 200 + 120 + 100 + 20 = 440.
        Assert.Equal(200 + 20 * 6 + 4 * 25 + 2 * 10, Coins);
        // Dismissing the prize view returns to the challenge details, not to the play screen.
        Open("PrizeView", "OnClick");
        Assert.True(TestHost.Find<ChallengeDetails>());
        Assert.False(TestHost.Find<PlayUI>());
    }

    [Fact]
    public void PauseHoldsTheRoundUntilResumeAndQuitEndsIt()
    {
        Start();
        Land(Perfect);
        // The round is paused 0.3 s after the first landing. A tap and three seconds then change
        // neither the block's distance nor the height of 1.25.
        host.Run(0.3f);
        host.Press("GameController", "Pause", "true");
        host.Run(1);
        Assert.True(TestHost.Find<GameMenuUI>());
        float timeToCenter = Swinging().m_fTimeToCenter;
        host.Tap();
        host.Run(3);
        Assert.Equal(timeToCenter, Swinging().m_fTimeToCenter);
        Assert.Equal(1.25f, game.m_character.transform.position.y, 2);

        // After Resume the next landing lifts the character to 2.25. Quitting from the pause menu
        // then ends the round with a high score of 2.
        Open("GameMenuUI", "Resume");
        Assert.False(TestHost.Find<GameMenuUI>());
        Land(Perfect);
        Assert.Equal(2.25f, game.m_character.transform.position.y, 2);

        host.Press("GameController", "Pause", "true");
        host.Run(1);
        Open("GameMenuUI", "Quit");
        Assert.True(TestHost.Find<PlayUI>());
        Assert.Equal(2, User.GetHighScore());
    }

    [Fact]
    public void LandingsAreGoodPerfectOrBad()
    {
        Start();
        // A Good tap pays only the landing's 1 and counts no perfect. A Perfect adds 1 + 5, for 7
        // in all, which the earnings text shows a second later.
        Land(Good);
        Assert.Equal(1, Coins);
        Assert.Equal(0, game.m_session.perfectJumps);
        Land(Perfect);
        Assert.Equal(1 + 1 + 5, Coins);
        Assert.Equal(1, game.m_session.perfectJumps);
        host.Run(1);
        Assert.Equal("7", game.m_earnings.m_EarningsText.text);

        StackBlock block = Swinging();
        // Left untouched for 1.2 s, the block ends up touched, the character dies and the round
        // stops with no coins added.
        host.Run(1.2f);
        Assert.True(block.wasTouched);
        Assert.True(game.m_character.m_bIsDead);
        Assert.False(game.gameActive);
        Assert.Equal(7, Coins);
    }

    [Fact]
    public void FivePerfectsInARowMakeAPerfectSet()
    {
        Start();
        // A Good first landing delays the streak. Four perfects give 1 + 24 = 25 and no set; the
        // fifth adds 6 + 25, for 56.
        Land(Good);
        LandAll(4, Perfect);
        Assert.Equal(1 + 4 * 6, Coins);
        Assert.Equal(0, game.m_session.perfectCombos);
        Land(Perfect);
        Assert.Equal(1 + 5 * 6 + 25, Coins);
        Assert.Equal(1, game.m_session.perfectCombos);
    }

    [Fact]
    public void EveryTenthBlockCrossesTheHeightLine()
    {
        Start();
        // Nine Good landings pay 9. The tenth pays 1 plus the 10-coin height line, making 20, with
        // the character at 10.25.
        LandAll(9, Good);
        Assert.Equal(9, Coins);
        Land(Good);
        Assert.Equal(10 + 10, Coins);
        Assert.Equal(10.25f, game.m_character.transform.position.y, 2);
    }

    [Fact]
    public void TenPerfectsFillTheMeterAndItsPowerupSlowsTime()
    {
        Start();
        // The meter fills on the tenth perfect, not the ninth.
        LandAll(9, Perfect);
        Assert.Equal(0, game.m_powerupView.GetPowerupCount());
        Land(Perfect);
        Assert.Equal(1, game.m_powerupView.GetPowerupCount());

        // The powerup eases timeScale down: half a second in, it is between 0.81 and 0.99. Two
        // landings later it is 0.8, and after four more it is back at 1 with the round still
        // going.
        host.Press("PowerupView", "NextPowerup");
        host.Run(0.5f);
        Assert.InRange(Time.timeScale, 0.81f, 0.99f);
        LandAll(2, Perfect);
        Assert.Equal(0.8f, Time.timeScale, 3);
        LandAll(4, Perfect);
        Assert.True(game.gameActive);
        Assert.Equal(1f, Time.timeScale, 3);
    }

    [Fact]
    public void ARecruitedPetTakesOverOnTopOfTheStack()
    {
        host.Launch();
        game = TestHost.Find<GameController>();
        PetData bunny = Stax.Get().m_pets.Get("pet_bunny");
        // Bunny is added straight to the selection, and exactly one heart is active when the round
        // starts.
        Stax.Get().m_user.SelectedPets.Add(bunny);
        Open("MainMenu", "ShowStartScreen");
        Open("StartScreenUI", "StartGame");
        Assert.Single(Engine.Objects, o => o.activeInHierarchy && o.GetComponent<UIHeart>());
        LandAll(2, Perfect);

        // After two landings, 3.5 s without a tap would kill the character, but the pet takes
        // over. The character stays alive at 2.25, takes the bunny's colour, and the heart is
        // gone.
        host.Run(3.5f);
        Assert.False(game.m_character.m_bIsDead);
        Assert.Equal(2.25f, game.m_character.transform.position.y, 2);
        ColorUtility.TryParseHtmlString(bunny.colorHex, out Color color);
        Assert.Equal(color, game.m_character.m_characterView.CharacterGenerator.m_color);
        Assert.DoesNotContain(Engine.Objects, o => o.activeInHierarchy && o.GetComponent<UIHeart>());
        Land(Perfect);
        Assert.Equal(3.25f, game.m_character.transform.position.y, 2);

        // When the round ends, the selection is empty.
        host.Run(4);
        Assert.True(TestHost.Find<PlayUI>());
        Assert.Empty(Stax.Get().m_user.SelectedPets);
    }

    [Fact]
    public void ADeathEndsAChallengeWithoutStars()
    {
        host.Launch();
        game = TestHost.Find<GameController>();
        GDChallenge challenge = Stax.Get().m_data.m_dataStore.Challenges.Get("challenge_1");
        Open("MainMenu", "ShowChallenges");
        Open("ChallengeItem#0", "OnClick");
        Open("ChallengeDetails", "StartChallenge");
        Open("StartScreenUI", "StartGame");
        // One landing and four idle seconds end challenge_1 with a death. The game returns to its
        // details, with no stars.
        Land(Perfect);
        host.Run(4);
        Assert.True(TestHost.Find<ChallengeDetails>());
        Assert.Equal(0, challenge.GetStarCount());
    }

    [Fact]
    public void AnAdEndsARoundOnceEnoughRoundsAndJumpsAddUp()
    {
        // With rounds_per_ad 2 and min_jumps_for_ad 1, the first round (one landing) and the
        // second (none) show no ad. The third, with one landing, shows one, and the round count
        // reads 0 afterwards.
        host.RemoteSettings("{\"rounds_per_ad\": 2, \"min_jumps_for_ad\": 1}");
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        // The ad line is searched for in captured error output; the finally block restores the
        // real writer.
        Console.SetError(log);
        try
        {
            Start();
            Land(Perfect);
            host.Run(4);
            Assert.DoesNotContain("[Ads] shown video", log.ToString());

            Open("MainMenu", "ShowStartScreen");
            Open("StartScreenUI", "StartGame");
            host.Run(4);
            Assert.DoesNotContain("[Ads] shown video", log.ToString());

            Open("MainMenu", "ShowStartScreen");
            Open("StartScreenUI", "StartGame");
            Land(Perfect);
            host.Run(4);
            Assert.Contains("[Ads] shown video", log.ToString());
            Assert.Equal(0, User.GetRoundCount());
        }
        finally
        {
            Console.SetError(error);
        }
    }

    [Fact]
    public void ALevelReplaysEveryTimingOnceItsSequencesRunOut()
    {
        LevelData level = LevelData.Load("Levels/Classic");
        // Draws as many spawns as all sequences hold timings together. The next draw must be the
        // very first timing object again, so the level wraps back to its start.
        int total = level.m_sequences.Sum(sequence => sequence.m_timings.Count);
        for (int i = 0; i < total; i++)
        {
            level.GetNextSpawn();
        }
        TimingData.SpawnTiming next = level.GetNextSpawn();
        Assert.Same(level.m_sequences[0].m_timings[0], next);
    }
}
