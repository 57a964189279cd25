using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One challenge before it starts and, after a challenge round, its result: name, best stars and
/// the number of blocks to stack.
/// </summary>
public class ChallengeDetails : MainMenuWindow
{
    public Text m_Name;
    public Text m_Target;
    public List<GameObject> m_Stars = new List<GameObject>();

    private GDChallenge m_challenge;

    public void Setup(GDChallenge challenge)
    {
        m_challenge = challenge;
        m_Name.text = challenge.challengeName;
        m_Target.text = challenge.GetTargetBlockCount().ToString();

        int stars = challenge.GetStarCount();
        for (int i = 0; i < m_Stars.Count; i++)
        {
            m_Stars[i].SetActive(i < stars);
        }
    }

    public void StartChallenge()
    {
        Hide(() =>
        {
            m_MainMenu.ShowStartScreen(MenuID.Challenges, m_challenge);
        });
    }

    public void BackToChallenges()
    {
        Hide(() =>
        {
            BackToPrevious();
        });
    }
}
