/*
 * Rebuilds the store grid. Setup destroys the items from any earlier call, then clones the item
 * template twenty times into each of the character and environment containers. The clones are kept
 * in two lists for the next rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreItemController : MonoBehaviour
{
    public StoreItem m_ItemTemplate;
    public GameObject m_CharacterContainer;
    public GameObject m_EnvironmentContainer;

    private List<StoreItem> m_characters = new List<StoreItem>();
    private List<StoreItem> m_environments = new List<StoreItem>();
	
	public void Setup()
    {
        // Removing the old clones first keeps repeated Setup calls from stacking items; Unity
        // destroys them at the end of the frame.
        for(int i = 0; i < m_characters.Count; ++i)
        {
            Destroy(m_characters[i].gameObject);
        }
        m_characters.Clear();

        for (int i = 0; i < m_environments.Count; ++i)
        {
            Destroy(m_environments[i].gameObject);
        }
        m_environments.Clear();

        for (int i = 0; i < 20; ++i)
        {
            StoreItem storeItem = Instantiate(m_ItemTemplate, m_CharacterContainer.transform, false);
            m_characters.Add(storeItem);

            StoreItem storeItem2 = Instantiate(m_ItemTemplate, m_EnvironmentContainer.transform, false);
            m_environments.Add(storeItem2);
        }
    }

    public void OnItemClicked(string item)
    {

    }
}
