/*
 * Store window that rebuilds its rows from the product data on every Show call. Each record is
 * wrapped in a StoreProduct, and a hidden template is cloned for each one. When the hide animation
 * completes, the window navigates back to the menu it was opened from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPStoreUI : MainMenuWindow
{
    public IAPStoreItem storeItemTemplate;
    public GameObject m_resultsContainer;

    private List<IAPStoreItem> storeProducts = new List<IAPStoreItem>();

    public override void Initialize()
    {
        // Hidden so that only the configured clones appear in the store.
        storeItemTemplate.gameObject.SetActive(false);
    }

    public void RefreshStore()
    {
        //delete the old data
        foreach (IAPStoreItem product in storeProducts)
        {
            GameObject.Destroy(product.gameObject);
        }
        storeProducts.Clear();

        List<StoreProduct> productData = new List<StoreProduct>();

        foreach (GDIAPProduct iapProduct in Stax.Get().m_data.m_dataStore.IAPProducts.GetEntities())
        {
            productData.Add(new StoreProduct(iapProduct));
        }

        foreach (StoreProduct product in productData)
        {
            IAPStoreItem item = Instantiate(storeItemTemplate, m_resultsContainer.transform);
            item.Setup(product, this);
            item.gameObject.SetActive(true);

            storeProducts.Add(item);
        }
    }

    public override void Show(bool show, Action onComplete = null)
    {
        // Not guarded by the show flag, so the rows are rebuilt for hide calls as well as show
        // calls.
        RefreshStore();

        base.Show(show, onComplete);
    }

    public override void OnShowComplete()
    {
        base.OnShowComplete();
    }

    public override void OnHideComplete()
    {
        base.OnHideComplete();
        // Because this runs on hide-complete, every hide of this window leads to the previous
        // menu.
        BackToPrevious();
    }
}
