// Stand-in for Unity IAP, UnityEngine.Purchasing (the app stores' billing is not available here):
// initialising gives every added product at $0.99 (USD) and available to buy; a purchase is answered
// unpaid (OnPurchaseFailed with PaymentDeclined) and no product has a receipt, unless a test sets
// StandardPurchasingModule.TestPaid, in which case the purchase succeeds with a Google Play style receipt
// (non-consumables and subscriptions keep theirs for later initialisations while the test keeps it paid).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// Why initialising failed; it never fails here.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IAppleConfiguration
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        /// <summary>
        /// Set by a test to make purchases succeed; otherwise every purchase is declined.
        /// </summary>
        public static bool TestPaid;

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>
    /// A product's id in each store, where it differs from the general id.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                storeIds[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return storeIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored, unlike Unity IAP, which takes the store to use from them.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only a GooglePlay entry changes the store-specific id, and ids for any other store
            // are ignored, where Unity IAP uses the id for the store it runs on.
            string storeSpecificId = id;
            foreach (KeyValuePair<string, string> entry in storeIDs)
            {
                if (entry.Key == GooglePlay.Name && !string.IsNullOrEmpty(entry.Value))
                {
                    storeSpecificId = entry.Value;
                }
            }
            products.Add(new ProductDefinition(id, storeSpecificId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string isoCurrencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            this.isoCurrencyCode = isoCurrencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, string receipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.receipt = receipt;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            if (!StandardPurchasingModule.TestPaid)
            {
                // An unpaid store owns nothing: what a test bought while paid is gone.
                Store.ownedReceipts.Clear();
            }
            foreach (ProductDefinition definition in builder.products)
            {
                string receipt;
                Store.ownedReceipts.TryGetValue(definition.id, out receipt);
                store.all.Add(new Product(definition, new ProductMetadata("$0.99", "USD", 0.99m), receipt));
            }
            // Called before Initialize returns, where Unity IAP reports initialisation later.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// The store's controller and its extensions.
        /// </summary>
        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal static readonly Dictionary<string, string> ownedReceipts = new Dictionary<string, string>();

            // Quotes inside the nested JSON strings are written as \" rather than \u0022.
            private static readonly JsonSerializerOptions plainEscaping = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

            internal readonly List<Product> all = new List<Product>();
            private readonly IStoreListener listener;

            public Store(IStoreListener listener)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.TestPaid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = Receipt(product);
                if (product.definition.type != ProductType.Consumable)
                {
                    ownedReceipts[product.definition.id] = product.receipt;
                }
                // Called before InitiatePurchase returns, and the PurchaseProcessingResult it
                // returns is not read.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Reports success at once without calling ProcessPurchase, where Unity IAP first
                // delivers each restored Apple purchase through ProcessPurchase.
                callback(true);
            }

            /// <summary>
            /// Unity IAP's receipt for Google Play: the Payload holds the purchase JSON and its signature.
            /// </summary>
            private static string Receipt(Product product)
            {
                string token = Guid.NewGuid().ToString("N");
                string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    { "orderId", "GPA.local-" + token },
                    { "productId", product.definition.storeSpecificId },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                    { "purchaseState", 0 },
                    { "purchaseToken", token }
                }, plainEscaping);
                // The signature is left empty, where Google Play signs the purchase JSON, so any
                // check of that signature fails.
                string payload = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "json", purchase },
                    { "signature", string.Empty }
                }, plainEscaping);
                return JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Store", GooglePlay.Name },
                    { "TransactionID", token },
                    { "Payload", payload }
                }, plainEscaping);
            }
        }
    }
}
