// Stand-in for Unity IAP (UnityEngine.Purchasing); no billing service is rebuilt here. The store's
// catalog is its own data, and it declines every purchase as unpaid unless a test has set
// approvePurchases.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is dropped here, while the real builder keeps it in the product's
        /// definition; only the id reaches the store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The store's catalog: product ids and their local prices.
        private static readonly Dictionary<string, string> catalog = new Dictionary<string, string>
        {
            ["coins1"] = "$0.99", ["coins2"] = "$2.99", ["coins3"] = "$7.99", ["noads"] = "$1.99"
        };

        // Only a test's own call sets this; otherwise no purchase is paid.
        public static bool approvePurchases;

        /// <summary>
        /// The listener callbacks run at once, inside this call, while Unity IAP calls them later.
        /// Ids missing from the catalog are left out without notice.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = new ProductCollection() };
            store.products.all = builder.ids.Where(catalog.ContainsKey).Select(id => new Product
            {
                definition = new ProductDefinition { id = id },
                metadata = new ProductMetadata { localizedPriceString = catalog[id] }
            }).ToList();
            if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            /// <summary>
            /// The outcome comes back inside this call, not later as in Unity IAP, and the result
            /// of ProcessPurchase is ignored.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (approvePurchases) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
