/*
 * Shows one heart per pet, tinted with the pet's hex color. Setup hides the template and builds
 * the first set; Refresh destroys the current hearts and builds a new set from the given list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHeartContainer : MonoBehaviour 
{
	public UIHeart m_HeartTemplate;

	List<PetData> m_pets;
	List<UIHeart> m_activeHearts = new List<UIHeart>();

	public void Setup(List<PetData> pets)
	{
		m_pets = pets;
		m_HeartTemplate.gameObject.SetActive(false);

		Refresh(m_pets);
	}

	public void Refresh(List<PetData> pets)
	{
		m_pets = pets;

		for(int i = m_activeHearts.Count-1; i >= 0; --i)
		{
			Destroy(m_activeHearts[i].gameObject);
		}

		m_activeHearts.Clear();

		BuildHearts();
	}

	void BuildHearts()
	{
		// Goes over pets from last to first, so the heart at index 0 of m_activeHearts belongs to
		// the last pet.
		for (int i = m_pets.Count-1; i >=0  ; --i) 
		{		
			UIHeart heart = GameObject.Instantiate(m_HeartTemplate,transform);
			heart.gameObject.SetActive(true);

			// White is used when a pet has no color string.
			Color color = Color.white;
			if (!String.IsNullOrEmpty(m_pets[i].colorHex))
			{			
				ColorUtility.TryParseHtmlString(m_pets[i].colorHex, out color);
			}
			heart.Setup(color);

			m_activeHearts.Add(heart);
		}

		if (m_activeHearts.Count >= 1)
		{
			// Only one heart beats, the one built first, which belongs to the last pet in the
			// list.
			m_activeHearts[0].Beat();
		}
	}
}
