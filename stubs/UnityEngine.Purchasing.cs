// Billing stand-in for Unity IAP (UnityEngine.Purchasing): a store in memory that knows the products
// registered with it but no store prices (the localized price is empty). Every purchase answers unpaid
// (PaymentDeclined) unless a test sets StandardPurchasingModule.AnswerPaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined, Unknown }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode = "USD";
        /// <summary>
        /// Prices stay empty and zero here; Unity IAP fills this metadata from the store after
        /// initialisation.
        /// </summary>
        public string localizedPriceString = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
    }

    public class ProductCollection
    {
        internal Dictionary<string, Product> m_byId = new Dictionary<string, Product>();

        public Product WithID(string id)
        {
            return m_byId.TryGetValue(id, out Product product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        /// <summary>Test switch: when true the store answers paid. Nothing but a test sets it.</summary>
        public static bool AnswerPaid;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection m_products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Product product = new Product();
            product.definition.id = id;
            m_products.m_byId[id] = product;
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized comes within this call with null extensions; Unity IAP answers later,
            // once the store replies, with a real extension provider.
            listener.OnInitialized(new Store(listener, builder.m_products), null);
        }

        class Store : IStoreController
        {
            IStoreListener m_listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                // The answer comes within InitiatePurchase, and ProcessPurchase's result is
                // dropped; Unity IAP calls back later, when the store completes the payment.
                if (StandardPurchasingModule.AnswerPaid)
                {
                    m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
