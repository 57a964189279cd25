using BaseReactorItems;

/// <summary>
/// The best star count of every challenge, keyed by the challenge's reference.
/// </summary>
public class ChallengeData : MetadataItem
{
    public void SetChallenge(string reference, int stars)
    {
        SetInt(reference, stars);
    }

    public int GetStars(string reference)
    {
        return GetInt(reference, 0);
    }
}
