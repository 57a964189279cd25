/*
 * StoreProduct wraps one product data record and exposes its fields as read-only properties,
 * resolving the prize reference through the prize registry on each access. IAPStoreItem is one
 * store row. Setup fills the price, name, artwork, quantity and bonus tab from a StoreProduct.
 * OnClick starts a purchase whose success callback grants the product's items and records the
 * spend.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreProduct
{
    private GDIAPProduct m_product;

    public float m_cost
    {
        get { return m_product.cost; }
    }
    /// <summary>
    /// Both m_iapName and m_vendorID return vendorID, so the name passed to the inventory
    /// transaction equals the store product ID.
    /// </summary>
    public string m_iapName
    {
        get { return m_product.vendorID; }
    }
    public string m_productName
    {
        get { return m_product.productName; }
    }
    public string m_vendorID
    {
        get { return m_product.vendorID; }
    }
    /// <summary>
    /// Looked up on every access, so it reflects the prize registry at the moment of the call.
    /// </summary>
    public Prize m_items
    {
        get { return Stax.Get().m_prizes.Get(m_product.prize); }
    }
    public string m_prefabPath
    {
        get { return m_product.prefabPath; }
    }

    public string m_iconPath
    {
        get { return m_product.iconPath; }
    }
    public string m_bonusText
    {
        get { return m_product.bonusText; }
    }

    public StoreProduct(GDIAPProduct product)
    {
        m_product = product;
    }

}

public class IAPStoreItem : MonoBehaviour
{
    public Text m_ProductName;
    public Text m_Quantity;
    public Text m_Cost;
    public Text m_bonusValue;
    public GameObject m_bonusTab;
    public Transform m_ItemPrefabRoot;
    public Image m_ItemIconImage;

    private IAPStoreUI m_parentUI;
    private StoreProduct m_product;

    public void Setup(StoreProduct entry, IAPStoreUI parentUI)
    {
        m_product = entry;
        m_parentUI = parentUI;
        // The second argument is built from the stored cost; for example, a cost of 0.99 gives
        // "$0.99USD".
        string localizedPrice = Stax.Get().m_iap.GetLocalizedPrice(entry.m_vendorID, "$" + entry.m_cost + "USD");
        m_Cost.text = localizedPrice;
        m_ProductName.text = entry.m_productName;

        // Clears artwork from any earlier Setup so that reusing a row does not stack prefabs.
        foreach (Transform child in m_ItemPrefabRoot.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        //load the prefab for this product.
        GameObject prefab = Resources.Load<GameObject>(entry.m_prefabPath);
        // A missing prefab path makes Resources.Load return null, so the row falls back to the
        // icon sprite. An error is logged only when both the prefab and the icon are missing.
        GameObject item = prefab != null ? Instantiate(prefab, m_ItemPrefabRoot.transform) : null;
        if (item == null)
        {
            Sprite iconImg = Resources.Load<Sprite>(entry.m_iconPath);
            m_ItemIconImage.sprite = iconImg;

            if (iconImg == null)
            {
                Debug.LogError("IAP Store Item failed to spawn either a prefab or an image to show.");
            }
        }

        Dictionary<string, int> transaction = m_product.m_items.GetTransaction();
        // Only the first entry enumerated sets the quantity. N0 adds group separators, so 5000
        // shows as "5,000" in an English culture.
        foreach (string shortcode in transaction.Keys)
        {
            m_Quantity.text = transaction[shortcode].ToString("N0");
            break;
        }

        // The bonus tab is shown only when bonus text exists. Otherwise the text is cleared so a
        // value from an earlier Setup does not linger.
        if(!string.IsNullOrEmpty(m_product.m_bonusText))
        {
            m_bonusTab.SetActive(true);
            m_bonusValue.text = m_product.m_bonusText;
        }
        else
        {
            m_bonusTab.SetActive(false);
            m_bonusValue.text = string.Empty;
        }
    }

    public void OnClick()
    {
        // Items are granted and the spend is recorded only inside the success callback, so a
        // failed purchase changes nothing here.
        Stax.Get().m_iap.BuyProductID(m_product.m_vendorID, (bool success) =>
        {
            if (success)
            {
                Stax.Get().m_inventory.Transaction("iap", m_product.m_iapName, m_product.m_items.GetTransaction());
                Stax.Get().m_user.OnPurchase(m_product.m_cost);
            }
        });
    }
}
