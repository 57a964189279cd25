using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the challenges list: the challenge's name and its stars; a click opens its details.
/// </summary>
public class ChallengeItem : MonoBehaviour
{
    public Text m_Name;
    public List<GameObject> m_Stars = new List<GameObject>();

    private GDChallenge m_challenge;
    private ChallengesUI m_uiParent;

    public void Setup(GDChallenge challenge, int stars, ChallengesUI uiParent)
    {
        m_challenge = challenge;
        m_uiParent = uiParent;
        m_Name.text = challenge.challengeName;
        Refresh(stars);
    }

    /// <summary>
    /// Star i shows when the challenge has more than i stars.
    /// </summary>
    public void Refresh(int stars)
    {
        for (int i = 0; i < m_Stars.Count; i++)
        {
            m_Stars[i].SetActive(i < stars);
        }
    }

    public void OnClick()
    {
        m_uiParent.StartChallenge(m_challenge);
    }
}
