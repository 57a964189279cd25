/*
 * Fills one prize row with a quantity and either a 3D prefab or an icon sprite, looked up by item
 * name in the data store.
 */
using UnityEngine.UI;
using UnityEngine;

public class PrizeViewItem : MonoBehaviour
{
	public Text 	quantity;
	public Image 	icon;
	public GameObject prefabParent;

	public void Setup(GDPrize.itemData prizeItem)
	{
		quantity.text = prizeItem.GetQuantity().ToString("N0");

		GDItem itemData = Stax.Get().m_data.m_dataStore.Items.Get(prizeItem.itemName);
		// A prefab path takes priority; the icon is hidden and the prefab is spawned under
		// prefabParent.
		if (!string.IsNullOrEmpty(itemData.PrefabPath))
		{
			icon.gameObject.SetActive(false);

			GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(itemData.PrefabPath),prefabParent.transform);
		}
		else
		{	
			Sprite sprite = Resources.Load<Sprite>(itemData.IconPath);
			if (sprite != null)
			{
				icon.sprite = sprite;
			}

			// If the sprite fails to load, the icon is hidden instead of showing a stale or empty
			// sprite.
			icon.gameObject.SetActive(sprite != null);
		}
	}
}
