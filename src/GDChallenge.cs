/*
 * Holds a challenge data row and the logic that scores it. A challenge is totalSequences times 10
 * blocks long and counts as complete at that block count. Stars earned are stored in the player's
 * "challenge" ChallengeData under this entry's reference, where GetStarCount reads them back.
 */
using Tellebex.Library.GameData;
using UnityEngine;

public class GDChallenge : Entity
{
    private const int g_blocksPerSequence = 10;
    private const int g_maxStarCount = 3;


    public string challengeName;
    public int startingSequence = 0;
    public int maxStars = g_maxStarCount;
    public int totalSequences = 1;
    public float speed = 1;
    [EntityReference("GDPrize")]
    public string prize = null;


    /// <summary>
    /// Stars come from the share of perfect blocks, never below 1 or above 3. For example, 2
    /// sequences give 20 blocks, and 14 perfect gives 0.7 × 3 = 2.1, floored to 2 stars. Only a
    /// better result replaces the stored count.
    /// </summary>
    public void SetComplete(int perfectCount)
    {
        float totalBlockCount = (totalSequences * g_blocksPerSequence);
        float perfectPercentage = perfectCount / totalBlockCount;
        int starCount = Mathf.Max(1, Mathf.FloorToInt(perfectPercentage * g_maxStarCount));
        starCount = Mathf.Clamp(starCount, 0, g_maxStarCount);

        ChallengeData challengeData = Stax.Get().m_inventory.Get<ChallengeData>("challenge");

        int currentStarCount = GetStarCount();
        int starsToSave = currentStarCount;
        if (starCount > starsToSave)
        {
            starsToSave = starCount;
        }

        challengeData.SetChallenge(reference, starsToSave);
    }

    public int GetStarCount()
    {
        ChallengeData challengeData = Stax.Get().m_inventory.Get<ChallengeData>("challenge");
        return challengeData.GetStars(reference);
    }

    public bool IsChallengeComplete(int currentBlockCount)
    {
        if (currentBlockCount >= totalSequences * g_blocksPerSequence)
        {
            return true;
        }
        return false;
    }

    public int GetTargetBlockCount()
    {
        return totalSequences * g_blocksPerSequence;
    }

    public int GetStartingSequence()
    {
        return startingSequence;
    }

    public Prize GetPrize()
    {
        return Stax.Get().m_prizes.Get(prize);
    }
}
