/*
 * Leaderboard window. Each show destroys the previous rows and requests the current board, and the
 * callback clones one row per entry. Profile pictures load afterwards. Entries with a Facebook ID
 * each issue their own Graph picture request. Google Play IDs are gathered into one map, resolved
 * in a single user lookup, and then polled every frame by a coroutine until their images arrive.
 * Loaded Google sprites are cached by player ID, and the cache decides which profiles are waited
 * on. Hiding the window returns to the previous menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardsUI : MainMenuWindow
{
    public GameObject m_resultsContainer;
    public LeaderboardItem m_lbItemTemplate;

    /// <summary>
    /// Never reassigned in this class, so it stays 0 and selects the only board in the list.
    /// </summary>
    private int currentLB;
    private List<LeaderboardItem> leaderboardEntries = new List<LeaderboardItem>();
    private List<string> leaderboards = new List<string>() { "TOTALJUMP_ALLTIME" };
    /// <summary>
    /// Google player ID to loaded profile sprite, filled by WaitForImages.
    /// </summary>
    private Dictionary<string, Sprite> m_profileImageMap = new Dictionary<string, Sprite>();

    public override void Initialize()
    {
        m_lbItemTemplate.gameObject.SetActive(false);
    }

    public override void Show(bool show, Action onComplete = null)
    {
        if(show)
        {
            RefreshLBData();
        }

        base.Show(show, onComplete);
    }

    public override void OnShowComplete()
    {
        base.OnShowComplete();
    }

    public override void OnHideComplete()
    {
        base.OnHideComplete();
        BackToPrevious();
    }

    private void RefreshLBData()
    {
        //delete old entries
        foreach (LeaderboardItem entry in leaderboardEntries)
        {
            GameObject.Destroy(entry.gameObject);
        }

        leaderboardEntries.Clear();


        // Rows appear only when this callback fires. The old rows are already destroyed, so the
        // list is empty until then.
        Stax.Get().m_leaderboards.GetLeaderboard(leaderboards[currentLB], (LeaderboardData lbData) =>
        {
            Dictionary<string, LeaderboardItem> gpIDMap = new Dictionary<string, LeaderboardItem>();

            foreach (LeaderboardData.LBEntry entry in lbData.entries)
            {
                LeaderboardItem item = Instantiate(m_lbItemTemplate, m_resultsContainer.transform);
                item.Setup(entry);
                item.gameObject.SetActive(true);
                leaderboardEntries.Add(item);

                if (!string.IsNullOrEmpty(entry.FacebookID))
                {
                    // Requests a 128 by 128 square picture. The lambda captures this iteration's
                    // item, so each response lands on its own row.
                    FB.API(entry.FacebookID + "/picture?type=square&height=128&width=128", HttpMethod.GET, 
                        (IGraphResult result) =>
                    {
                        OnFBImageComplete(result, item);
                    });
                }
                else if (!string.IsNullOrEmpty(entry.GooglePlayID))
                {
                    // Dictionary.Add throws on a repeated key, so two entries with the same Google
                    // Play ID would raise an exception here.
                    gpIDMap.Add(entry.GooglePlayID, item);
                }
            }

            if (gpIDMap.Count > 0)
            {
                DownloadGoogleProfileImage(gpIDMap);
            }
        });
    }

    private void OnFBImageComplete(IGraphResult result, LeaderboardItem item)
    {
        if (item != null && item.m_ProfileImage != null && result.Texture != null)
        {
            // The rect assumes a 128 by 128 texture, matching the size requested above.
            item.m_ProfileImage.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), Vector2.zero);
        }
    }

    private void DownloadGoogleProfileImage(Dictionary<string, LeaderboardItem> gpIDs)
    {
        List<string> ids = new List<string>(gpIDs.Keys);
        Social.LoadUsers(ids.ToArray(), (IUserProfile[] profiles) =>
        {
            List<IUserProfile> profilesToDownloadImages = new List<IUserProfile>();
            foreach (IUserProfile profile in profiles)
            {
                // Profiles that already have a non-null cached sprite are left out of the wait
                // list.
                if (!m_profileImageMap.ContainsKey(profile.id) || m_profileImageMap[profile.id] == null)
                {
                    profilesToDownloadImages.Add(profile);
                }

                Debug.LogError("ProfileData: " + profile.id + ", " + profile.image+", "
                    + profile.isFriend+", "+ profile.state+", "+profile.userName);
            }

            if (profilesToDownloadImages.Count > 0)
            {
                // Started on the Stax object, so the polling keeps running while this window is
                // hidden, as long as that object stays active.
                Stax.Get().StartCoroutine(WaitForImages(gpIDs, profilesToDownloadImages));
            }
        });

    }

    /// <summary>
    /// Each frame, a profile whose image is non-null has a sprite built, assigned to its row and
    /// cached, and is then dropped from the list. The loop ends only once every profile has
    /// produced an image.
    /// </summary>
    IEnumerator WaitForImages(Dictionary<string, LeaderboardItem> gpIDs, List<IUserProfile> profiles)
    {
        int remainingImages = profiles.Count;

        Debug.LogError("Starting img load for " + profiles.Count + " profiles.");
        while (remainingImages > 0)
        {
            // Iterates over a copy because profiles is modified inside the loop.
            foreach (IUserProfile profile in profiles.ToArray())
            {
                if (profile.image != null)
                {
                    Debug.LogError("Image was loaded for " + profile.id + " | " + profile.userName);
                    gpIDs[profile.id].m_ProfileImage.sprite = Sprite.Create(profile.image, new Rect(0, 0, profile.image.width, profile.image.height), new Vector2(0, 0));
                    m_profileImageMap[profile.id] = gpIDs[profile.id].m_ProfileImage.sprite;
                    profiles.Remove(profile);
                    remainingImages--;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
