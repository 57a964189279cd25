/*
 * Shows a running earnings total that counts up toward the latest total, plus a short "+amount"
 * text per award that fades in while rising, then hides. AddEarnings takes a LastEarned from the
 * pool (or clones the template text), starts it and sets the goal total. Each frame Update
 * advances every flyout and returns finished ones to the pool. It also eases the shown total
 * toward the goal and redraws the label at most every 0.25 seconds. Reset zeroes both totals and
 * hides the template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one flyout text; the caller must call Setup before Update, and Update until IsComplete
/// before reusing it.
/// </summary>
public class LastEarned
{
	private float m_totalTime;
	private float m_lastEarnedTime;
	private Text m_LastEarnedText;
	private Color m_color;
	Vector3 startPos = Vector3.zero;
	Vector3 endPos = Vector3.zero;

	public LastEarned(Text lastEarnedText)
	{
		m_LastEarnedText = lastEarnedText;

		startPos = m_LastEarnedText.transform.localPosition;
		// The text rises 40 local units over its life, measured from its position at construction.
		endPos = startPos + new Vector3(0f,40f,0f);
	}

	public void Setup(int amount, float timeToLive, Color startColor)
	{
		m_color = startColor;
		// Total and remaining time start equal, so t in Update runs from 1 down to 0.
		m_totalTime = m_lastEarnedTime = timeToLive;
		m_LastEarnedText.text = "+" + amount.ToString("N0");
		m_LastEarnedText.color = new Color(m_color.r,m_color.g,m_color.b, 0f);
		SetActive(true);
	}

	public bool IsComplete()
	{
		return m_lastEarnedTime <= 0f;
	}

	public void SetActive(bool active)
	{
		m_LastEarnedText.gameObject.SetActive(active);
	}

	public void Update(float dt)
	{
		if (m_lastEarnedTime > 0f)
		{
			m_lastEarnedTime -= Time.deltaTime;

			if (m_lastEarnedTime <= 0f)
			{
				m_LastEarnedText.color = new Color(m_color.r,m_color.g,m_color.b, 0f);
			}
			else
			{
				// With a 1-second life and 0.25 seconds left, t is 0.25, so alpha is 0.75 and the
				// text is three quarters of the way up.
				float t = m_lastEarnedTime / m_totalTime;

				m_LastEarnedText.color = new Color(m_color.r,m_color.g,m_color.b, 1f-t);
				m_LastEarnedText.transform.localPosition = Vector3.Lerp(startPos, endPos, 1f-t);
			}
		}		
	}

}

public class EarningsController : MonoBehaviour
{
	public Text m_EarningsText;		

	public Text m_LastEarnedTextTemplate;		
	public GameObject m_LastEarnedContainer;		

	private float goalTotal = 0f;
	private float currentTotal = 0f;
	private float timeUntilUpdate = 0f;	

	public float m_LastEarnedTime = 1f;		
	public Color m_LastEarnedColor = Color.white;

	List<LastEarned> textFlyouts = new List<LastEarned>();
	/// <summary>
	/// Finished flyouts are kept here to reuse their Text objects instead of cloning the template
	/// again.
	/// </summary>
	List<LastEarned> flyoutPool = new List<LastEarned>();

	public void Reset()
	{
		goalTotal = 0f;
		currentTotal = 0f;

		UpdateText();

		m_LastEarnedTextTemplate.gameObject.SetActive(false);
		m_LastEarnedTextTemplate.color = new Color(m_LastEarnedColor.r,m_LastEarnedColor.g,m_LastEarnedColor.b, 0f);
	}

	public void AddEarnings(int amount, int newTotal)
	{
		LastEarned flyout = null;

		if (flyoutPool.Count > 0)
		{
			// Reuses the most recently pooled flyout; taking from the end keeps RemoveAt cheap.
			flyout = flyoutPool[flyoutPool.Count-1];
			flyoutPool.RemoveAt(flyoutPool.Count-1);
		}
		else
		{
			Text lastEarnedText = Instantiate(m_LastEarnedTextTemplate, m_LastEarnedContainer.transform,false);
			flyout = new LastEarned(lastEarnedText);
		}		

		// Up to 0.1 seconds of random extra life keeps flyouts from vanishing in the same frame.
		flyout.Setup(amount, m_LastEarnedTime + UnityEngine.Random.Range(0f,0.1f), m_LastEarnedColor);

		textFlyouts.Add(flyout);

		// Only newTotal moves the counter; amount is used only for the flyout text.
		goalTotal = newTotal;
	}

	void UpdateText()
	{
		timeUntilUpdate = 0.25f;

		m_EarningsText.text = Mathf.FloorToInt(currentTotal).ToString("N0");
	}

	void Update()
	{
		// Walks backwards so RemoveAt does not shift entries still to be visited.
		for(int i = textFlyouts.Count-1; i >= 0; --i)
		{
			textFlyouts[i].Update(Time.deltaTime);

			if (textFlyouts[i].IsComplete())
			{
				textFlyouts[i].SetActive(false);
				flyoutPool.Add(textFlyouts[i]);
				textFlyouts.RemoveAt(i);
			}
		}

		if (currentTotal < goalTotal)
		{
			// Closes a share of the gap scaled by frame time: from 0 toward 100 with a
			// 0.016-second frame, the factor is 0.064 and the total becomes 6.4.
			currentTotal = Mathf.Lerp(currentTotal, goalTotal , Time.deltaTime * 4.0f);

			// Snap to end value once within one unit
			if (currentTotal > (goalTotal - 1f))
			{
				currentTotal = goalTotal;
			}

			// Clamp to max end value
			if (currentTotal > goalTotal)
			{
				currentTotal = goalTotal;
			}			
		}

		timeUntilUpdate -= Time.deltaTime;

		if (timeUntilUpdate <= 0f)
		{
			UpdateText();
		}
	}
}
