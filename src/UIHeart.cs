/*
 * One heart icon, tinted by Setup, whose animator bool "IsBeating" Beat sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeart : MonoBehaviour 
{
	public Image m_HeartImage;
	public Animator m_HeartAnimator;

	public void Setup(Color color)
	{
		m_HeartImage.color = color;
	}

	public void Beat(bool isBeating = true)
	{
		m_HeartAnimator.SetBool("IsBeating",isBeating);
	}
}
