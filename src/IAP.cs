/*
 * Registers each product as a consumable with Unity IAP, and the store answers asynchronously
 * through OnInitialized, which stores the controller. Until then Find returns null, so prices fall
 * back and purchases fail at once. BuyProductID keeps one pending callback, reports the start to
 * analytics and hands the purchase to the store. ProcessPurchase or OnPurchaseFailed later reports
 * the end and invokes that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app store: registers every GDIAPProduct with Unity IAP, answers their prices and buys
/// them, reporting each purchase's start and end to analytics.
/// </summary>
public class IAP : ReactorController, IStoreListener
{
    private IStoreController m_controller;
    /// <summary>
    /// Holds only the latest purchase's callback; each BuyProductID that reaches the store replaces
    /// it.
    /// </summary>
    private Action<bool> m_onPurchaseComplete;

    public void SetupProducts(List<GDIAPProduct> products)
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (GDIAPProduct product in products)
        {
            // Products are keyed by vendor ID, the same key Find uses.
            builder.AddProduct(product.vendorID, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Null until the store is initialized or when it does not sell the product.
    /// </summary>
    private Product Find(string vendorID)
    {
        return m_controller != null ? m_controller.products.WithID(vendorID) : null;
    }

    public string GetLocalizedPrice(string vendorID, string fallback)
    {
        Product product = Find(vendorID);
        // The fallback covers an uninitialized store, an unsold product and an empty localized
        // price.
        return product != null && !string.IsNullOrEmpty(product.metadata.localizedPriceString) ? product.metadata.localizedPriceString : fallback;
    }

    public void BuyProductID(string vendorID, Action<bool> onComplete)
    {
        Product product = Find(vendorID);
        if (product == null)
        {
            // Fails synchronously, with no analytics event and no store call.
            onComplete(false);
            return;
        }

        m_onPurchaseComplete = onComplete;
        Stax.Get().m_analytics.OnIAPStart(product);
        m_controller.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_controller = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Stax.Get().m_analytics.OnIAPComplete(true, args.purchasedProduct, PurchaseFailureReason.Unknown);
        m_onPurchaseComplete(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Stax.Get().m_analytics.OnIAPComplete(false, product, reason);
        m_onPurchaseComplete(false);
    }
}
