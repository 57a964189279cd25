/*
 * Plays one stacking round from start to end. StartChallenge sets up a fresh session, level, game
 * mode and the copied pet list, and Update then steps every block, spawns new ones, turns the
 * active powerup into the time scale and counts down after a death. The character's landing and
 * death reports come in through OnLand, OnCharacterLand and OnCharacterDied; these pay prizes
 * through the shared inventory and start the take-over countdown. EndRound returns the blocks to
 * the pool, records the score and hands control back to the MainMenu. Awake relies on fields the
 * scene builder sets, and Update does nothing until a round has started.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Runs a round: spawns the level's blocks one level higher each, pays the game mode's prizes,
/// hands over to a recruited pet on a death and ends the round when none is left.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// The round's figures, read by Analytics.
    /// </summary>
    public class GameSessionData
    {
        public int goodJumps;
        public int perfectCombos;
        public int perfectJumps;
        public float m_fDifficultyScale = 1.0f;
        public int startingPetCount;
        public GDChallenge m_currentChallenge;
        public int m_currentBlock;
        public bool m_bAutoPlay;
        /// <summary>
        /// Multiplies the time that blocks and spawning see: it is 1 in a classic round and the
        /// challenge's speed otherwise.
        /// </summary>
        public float m_currentSpeed = 1.0f;
        /// <summary>
        /// Advances by Time.deltaTime, so the challenge speed does not affect it.
        /// </summary>
        public float m_fRoundTime;
        public int currentSequence;
    }

    const string k_levelPath = "Levels/Classic";
    const string k_gameMode = "classic";
    const float k_blockHeight = 1.0f;
    /// <summary>
    /// Every fifth perfect landing in a row is a perfect set.
    /// </summary>
    const int k_perfectSetSize = 5;
    /// <summary>
    /// Seconds between a death and either the next pet taking over or the end of the round.
    /// </summary>
    const float k_takeOverDelay = 1.0f;

    public Character m_character;
    public VFXController m_vfxController;
    public StackBlock m_blockTemplate;
    public PowerupView m_powerupView;
    public EarningsController m_earnings;
    public UIHeartContainer m_hearts;
    public GameMenuUI m_gameMenu;
    public MainMenu m_MainMenu;
    public GameObject m_HUD;

    public GameSessionData m_session;
    public bool gameActive { get; private set; }
    public bool m_bBlocksSpawning { get; private set; }

    public AudioManager m_AudioManager
    {
        get { return Stax.Get().m_audioManager; }
    }

    LevelData m_levelData;
    GameMode m_gameMode;
    /// <summary>
    /// The height-line prize is paid every this many good jumps; with 10, it comes at jumps 10, 20
    /// and so on. It must not be zero, because OnLand takes the good-jump count modulo this value.
    /// </summary>
    int m_heightLineMultiplier;
    /// <summary>
    /// The blocks in stack order, so index n is the block n heights up.
    /// </summary>
    List<StackBlock> m_blocks = new List<StackBlock>();
    /// <summary>
    /// The pets still waiting to take over, with the last one going next; it is a copy, so removing
    /// from it leaves the user's selection untouched.
    /// </summary>
    List<PetData> m_pets;
    bool m_bInRound;
    bool m_bPaused;
    float m_fSpawnTimer;
    float m_fDeathTimer;
    /// <summary>
    /// The count of consecutive perfect landings; any non-perfect landing resets it to 0.
    /// </summary>
    int m_perfectRun;
    int m_earned;

    void Awake()
    {
        // The pool gets the template before the template is switched off.
        StackBlock.StackBlockPool.m_template = m_blockTemplate;
        m_blockTemplate.gameObject.SetActive(false);
        m_vfxController.Setup();
        m_character.Setup(this, false, m_vfxController);
        m_HUD.SetActive(false);
        m_AudioManager.StartMusic(AudioManager.AudioTrigger.LimboMusic);
    }

    public void StartGame(bool easy = false)
    {
        StartChallenge(null, easy);
    }

    /// <summary>
    /// A challenge plays from its starting sequence, its blocks' time scaled by its speed; without
    /// one this is a classic round.
    /// </summary>
    public void StartChallenge(GDChallenge challenge, bool easy = false)
    {
        // A new session each round resets all of the round's counts to zero.
        m_session = new GameSessionData();
        m_session.m_currentChallenge = challenge;
        m_levelData = LevelData.Load(k_levelPath);
        if (challenge != null)
        {
            m_levelData.SkipToSequence(challenge.GetStartingSequence());
            m_session.m_currentSpeed = challenge.speed;
        }
        m_gameMode = Stax.Get().m_gameModes.Get(k_gameMode);
        m_heightLineMultiplier = Stax.Get().m_data.m_dataStore.GameModes.Get(k_gameMode).heightLineMultiplier;

        // This copies the list of pets, but each pet is still the same object as in the user's
        // selection.
        m_pets = new List<PetData>(Stax.Get().m_user.SelectedPets);
        foreach (PetData pet in m_pets)
        {
            pet.ConsumeFood(null);
        }
        m_session.startingPetCount = m_pets.Count;
        m_hearts.Setup(m_pets);

        m_character.Reset();
        m_powerupView.Reset();
        if (easy)
        {
            // In an easy round, a TimeDilation powerup is already active before the first block.
            m_powerupView.AddPowerup(new TimeDilation(10.0f));
        }
        m_earnings.Reset();
        m_earned = 0;
        m_perfectRun = 0;

        m_MainMenu.Show(false);
        m_HUD.SetActive(true);
        m_AudioManager.Play(AudioManager.AudioTrigger.GameStart);
        m_AudioManager.StartMusic();

        m_bInRound = true;
        gameActive = true;
        // With the spawn timer at 0, the first Update after this spawns a block straight away.
        m_bBlocksSpawning = true;
        m_fSpawnTimer = 0.0f;
        Stax.Get().m_analytics.OnGameStart(m_session);
    }

    void Update()
    {
        // While paused, or between rounds, nothing moves, and the time scale keeps its last value.
        if (!m_bInRound || m_bPaused)
        {
            return;
        }

        // For example, at speed 1.5 and a delta of 1/60 s, blocks and the spawn timer each advance
        // 0.025 s.
        float dt = Time.deltaTime * m_session.m_currentSpeed;
        m_session.m_fRoundTime += Time.deltaTime;
        foreach (StackBlock block in m_blocks)
        {
            block.Step(dt);
        }

        if (m_bBlocksSpawning)
        {
            m_fSpawnTimer -= dt;
            // At most one block spawns per frame, and the timer is then reset from that spawn's
            // timing rather than carried over.
            if (m_fSpawnTimer <= 0.0f)
            {
                SpawnBlock();
            }
        }

        m_powerupView.Step(Time.deltaTime);
        Powerup powerup = m_powerupView.GetActivePowerup();
        // With no active powerup, the time scale goes back to 1.
        float timeScale = powerup != null ? powerup.GetValue() : 1.0f;
        Time.timeScale = timeScale;
        m_AudioManager.SetTimeScale(timeScale);

        if (m_fDeathTimer > 0.0f)
        {
            m_fDeathTimer -= Time.deltaTime;
            if (m_fDeathTimer <= 0.0f)
            {
                // Once the countdown runs out, the next pet takes over if one is left; otherwise
                // the round ends as a loss.
                if (m_pets.Count > 0)
                {
                    TakeOver();
                }
                else
                {
                    EndRound(false);
                }
            }
        }
    }

    /// <summary>
    /// The n-th block of the stack sits n block heights up.
    /// </summary>
    void SpawnBlock()
    {
        TimingData.SpawnTiming timing = m_levelData.GetNextSpawn();
        StackBlock block = StackBlock.StackBlockPool.Get();
        // The height is the count before adding, so the third block, with two already in the list,
        // goes at 2 × 1 = 2.
        block.Setup(timing, m_blocks.Count * k_blockHeight, this);
        m_blocks.Add(block);
        m_character.OnBlockSpawned(block);
        m_fSpawnTimer = timing.TimeBeforeNextSpawn;
        // This holds the count after adding, so the third block records 3.
        m_session.m_currentBlock = m_blocks.Count;
        m_session.currentSequence = m_levelData.GetSequenceNumber();
    }

    public void Pause(bool pause)
    {
        m_bPaused = pause;
        // A dead character stays inactive even after unpausing; note that unpausing does not hide
        // the game menu here.
        gameActive = !pause && !m_character.m_bIsDead;
        m_character.Pause(pause);
        m_AudioManager.PauseMusic(pause);
        if (pause)
        {
            m_gameMenu.Show();
        }
    }

    public void StopGame()
    {
        EndRound(false);
    }

    public void OnJump()
    {
    }

    /// <summary>
    /// A good landing on a block: the landing prize, the perfect prizes and the height line.
    /// </summary>
    public void OnLand(bool perfect, StackBlock block)
    {
        m_session.goodJumps++;
        m_character.OnLand(perfect);
        // Every landing reported here counts as a good jump and pays the landing prize, whether or
        // not it is perfect.
        Award(m_gameMode.landingPrize, "landing");
        if (perfect)
        {
            m_session.perfectJumps++;
            m_perfectRun++;
            m_AudioManager.Play(AudioManager.AudioTrigger.Perfect);
            Award(m_gameMode.perfectMatchPrize, "perfectMatch");
            m_powerupView.EarnPowerupJuice();
            // The run is not reset after a set, so the 5th, 10th and 15th perfect landings in a
            // row each pay the set prize.
            if (m_perfectRun % k_perfectSetSize == 0)
            {
                m_session.perfectCombos++;
                block.OnPerfectSet();
                m_AudioManager.Play(AudioManager.AudioTrigger.PerfectSet);
                Award(m_gameMode.perfectSetPrize, "perfectSet");
            }
        }
        else
        {
            m_perfectRun = 0;
        }

        // Both perfect and non-perfect landings count towards the height line.
        if (m_session.goodJumps % m_heightLineMultiplier == 0)
        {
            Award(m_gameMode.heightLinePrize, "heightLine");
        }
    }

    /// <summary>
    /// The character's report of a block landing (perfect: it came down on top); a completed
    /// challenge ends here.
    /// </summary>
    public void OnCharacterLand(bool perfect)
    {
        GDChallenge challenge = m_session.m_currentChallenge;
        // Completion is only checked on perfect landings, using the good-jump count.
        if (perfect && challenge != null && challenge.IsChallengeComplete(m_session.goodJumps))
        {
            EndRound(true);
        }
    }

    public void OnCharacterDied()
    {
        gameActive = false;
        m_bBlocksSpawning = false;
        m_AudioManager.Play(AudioManager.AudioTrigger.Death);
        // Spawning stops now, and Update starts the take-over or the end of the round after the
        // delay.
        m_fDeathTimer = k_takeOverDelay;
    }

    void Award(Prize prize, string source)
    {
        Dictionary<string, int> items = prize.GetTransaction();
        Stax.Get().m_inventory.Transaction("round", source, items);
        // The amount is the sum over all item kinds, so a prize of 5 of one item and 1 of another
        // adds 6; the earnings view gets both that amount and the round's running total.
        int amount = items.Values.Sum();
        m_earned += amount;
        m_earnings.AddEarnings(amount, m_earned);
    }

    /// <summary>
    /// The last recruit (the beating heart) goes on top of the landed blocks; the blocks above
    /// them go back to the pool and the stack carries on from there.
    /// </summary>
    void TakeOver()
    {
        PetData pet = m_pets[m_pets.Count - 1];
        m_pets.RemoveAt(m_pets.Count - 1);
        m_hearts.Refresh(m_pets);

        // The first goodJumps blocks are the landed ones; for example, with 7 blocks and 5 good
        // jumps, indices 6 and 5 go back to the pool. If goodJumps is not below the count, none
        // are removed.
        for (int i = m_blocks.Count - 1; i >= m_session.goodJumps; i--)
        {
            StackBlock.StackBlockPool.Return(m_blocks[i]);
            m_blocks.RemoveAt(i);
        }
        // With 5 blocks left, the pet appears 5 above the default spawn, at y = 0.25 + 5 = 5.25.
        m_character.Reset(m_character.DefaultSpawnPosition + new Vector3(0, m_blocks.Count * k_blockHeight, 0), pet);
        m_AudioManager.Play(AudioManager.AudioTrigger.Respawn);

        gameActive = true;
        m_bBlocksSpawning = true;
        m_fSpawnTimer = 0.0f;
    }

    /// <summary>
    /// A completed challenge earns its stars and prize before its results show; every other end
    /// goes back to the menu the round came from.
    /// </summary>
    void EndRound(bool challengeComplete)
    {
        m_bInRound = false;
        gameActive = false;
        m_bBlocksSpawning = false;
        // Clearing the death timer stops a pending take-over from firing once the round is over.
        m_fDeathTimer = 0.0f;
        foreach (StackBlock block in m_blocks)
        {
            StackBlock.StackBlockPool.Return(block);
        }
        m_blocks.Clear();
        // Update no longer runs to set the time scale, so it is put back to 1 here.
        Time.timeScale = 1.0f;
        m_AudioManager.SetTimeScale(1.0f);
        m_HUD.SetActive(false);
        m_AudioManager.StartMusic(AudioManager.AudioTrigger.LimboMusic);

        int jumps = m_session.goodJumps;
        // The high score is counted in good jumps.
        if (jumps > User.GetHighScore())
        {
            User.SetHighScore(jumps);
        }
        User.RecordGame();
        Stax.Get().m_analytics.OnGameEnd(m_session);
        // The total is posted to GameSparks, and the reply's handler only logs an error.
        new LogEventRequest().SetEventKey("TOTALJUMP").SetEventAttribute("JUMPS", jumps).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.JSONString);
            }
        });
        // The selection is emptied after every round, so pets have to be chosen again for the next
        // one.
        Stax.Get().m_user.SelectedPets.Clear();
        if (Stax.Get().m_user.ShouldShowAd(jumps))
        {
            Stax.Get().ShowAd(null, false);
        }

        GDChallenge challenge = m_session.m_currentChallenge;
        if (challengeComplete)
        {
            // This branch comes only from OnCharacterLand, where the challenge is known to be
            // non-null; its stars are based on the round's perfect jumps.
            challenge.SetComplete(m_session.perfectJumps);
            Stax.Get().m_analytics.OnChallengeComplete(challenge);
            m_AudioManager.Play(AudioManager.AudioTrigger.ChallengeComplete);
            Prize prize = challenge.GetPrize();
            Stax.Get().m_inventory.Transaction("challenge", challenge.reference, prize.GetTransaction());
            // The prize goes into the inventory before its view opens, and the menu's OnGameEnded
            // is passed in as the view's callback.
            PrizeView.Create(prize, Stax.Get().m_WalletUI, () => m_MainMenu.OnGameEnded(challenge)).Show();
        }
        else
        {
            // In a classic round the challenge is null here.
            m_MainMenu.OnGameEnded(challenge);
        }
    }
}
