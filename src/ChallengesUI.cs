/*
 * Builds the challenge list each time the window is shown. Old rows are destroyed, then one row is
 * cloned from a hidden template for each challenge record and set up with that challenge's star
 * count, and a second pass refreshes every row. Button handlers hide the window first and navigate
 * only once the hide finishes, either back to the remembered previous menu or into one challenge's
 * details.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ChallengesUI : MainMenuWindow
{
    public GameObject m_ChallengeContainer;
    public ChallengeItem m_ChallengeItemTemplate;
    public GameController m_gameController;

    private List<ChallengeItem> challengeItems = new List<ChallengeItem>();

    public override void Initialize()
    {
        // The template stays hidden so that only its clones appear in the list.
        m_ChallengeItemTemplate.gameObject.SetActive(false);
        base.Initialize();
    }

    public override void Show(bool show, Action onComplete = null)
    {
        if (show)
        {
            // Rebuilding before base.Show means the rows show current star counts when the window
            // appears.
            RefreshChallengeData();
        }

        base.Show(show, onComplete);
    }

    public void BackToMainMenu()
    {
        Hide(() =>
        {
            BackToPrevious();
        });
    }

    public void StartChallenge(GDChallenge challenge)
    {
        Hide(() =>
        {
            // Passing MenuID.Challenges makes the details screen's back action return to this
            // list.
            m_MainMenu.ShowChallengeDetails(challenge, MenuID.Challenges);
        });
    }

    private void RefreshChallengeData()
    {
        //delete old entries
        for (int i = challengeItems.Count - 1; i >= 0; i--)
        {
            Destroy(challengeItems[i].gameObject);
        }

        challengeItems.Clear();

        List<GDChallenge> challengeData = Stax.Get().m_data.m_dataStore.Challenges.GetEntities();

        for (int i = 0; i < challengeData.Count; i++)
        {
            var item = Instantiate(m_ChallengeItemTemplate, m_ChallengeContainer.transform);
            int stars = challengeData[i].GetStarCount();
            item.Setup(challengeData[i], stars, this);
            item.gameObject.SetActive(true);
            challengeItems.Add(item);
        }

        //refresh all challenges that are unlocked after the above ones have been drawn out
        for (int i = 0; i < challengeItems.Count; i++)
        {
            int stars = challengeData[i].GetStarCount();
            challengeItems[i].Refresh(stars);
        }
    }
}
