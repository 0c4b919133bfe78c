// Stand-in for Unity IAP and the device's store (not the real billing): answers unpaid unless a test's own call approves payments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum Result { True, False, Unsupported }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IGooglePlayStoreExtensions : IStoreExtension { Dictionary<string, string> GetProductJSONDictionary(); }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        /// <summary>
        /// This is always the same as id here, whereas in Unity a product can have its own
        /// store-specific ID.
        /// </summary>
        public string storeSpecificId { get { return id; } }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        /// <summary>
        /// Every price is in USD with a "$" price string here, whereas Unity takes the currency and
        /// price text from the store.
        /// </summary>
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> types = new Dictionary<string, ProductType>();
        internal readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();

        /// <summary>
        /// The module argument is ignored here, whereas Unity builds the configuration through it.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            types[id] = type;
            return this;
        }
    }

    [Serializable]
    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public decimal price;
    }

    /// <summary>Read from Resources/IAPProductCatalog.json beside the program.</summary>
    [Serializable]
    public class ProductCatalog
    {
        public List<ProductCatalogItem> products;

        public static ProductCatalog LoadDefaultCatalog()
        {
            return JsonUtility.FromJson<ProductCatalog>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json")));
        }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (var item in catalog.products)
            {
                builder.AddProduct(item.id, item.type);
                builder.prices[item.id] = item.price;
            }
        }
    }

    [Serializable]
    class Receipt
    {
        public string Store;
        public string TransactionID;
        public string ProductId;
        public long PurchaseTime;
    }

    /// <summary>Every subscription here runs for a week from its purchase.</summary>
    public class SubscriptionInfo
    {
        readonly DateTime _expireDate;
        internal SubscriptionInfo(DateTime expireDate) { _expireDate = expireDate; }
        public Result isSubscribed() { return DateTime.UtcNow < _expireDate ? Result.True : Result.False; }
    }

    public class SubscriptionManager
    {
        readonly Product _product;

        /// <summary>
        /// intro_json is ignored here, whereas Unity uses it for introductory price details.
        /// </summary>
        public SubscriptionManager(Product product, string intro_json) { _product = product; }

        public SubscriptionInfo getSubscriptionInfo()
        {
            var receipt = JsonUtility.FromJson<Receipt>(_product.receipt);
            return new SubscriptionInfo(DateTimeOffset.FromUnixTimeMilliseconds(receipt.PurchaseTime).UtcDateTime.AddDays(7));
        }
    }

    /// <summary>The device's store: it answers on the next frame, and keeps the receipts of what is owned for the run.</summary>
    public static class UnityPurchasing
    {
        static readonly Dictionary<string, string> _owned = new Dictionary<string, string>();

        /// <summary>False (unpaid) unless a test switches it on.</summary>
        public static bool paymentsApproved;

        /// <summary>Products bought and not yet confirmed.</summary>
        public static readonly List<string> pendingPurchases = new List<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var p in builder.types)
            {
                decimal price;
                builder.prices.TryGetValue(p.Key, out price);
                string receipt;
                _owned.TryGetValue(p.Key, out receipt);
                store.products.list.Add(new Product
                {
                    definition = new ProductDefinition { id = p.Key, type = p.Value },
                    metadata = new ProductMetadata { localizedPrice = price, isoCurrencyCode = "USD", localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture) },
                    receipt = receipt
                });
            }
            Host.nextFrame.Add(() =>
            {
                if (store.products.list.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        internal static void Reset()
        {
            _owned.Clear();
            pendingPurchases.Clear();
            paymentsApproved = false;
        }

        class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions, IAppleExtensions
        {
            readonly IStoreListener _listener;

            public Store(IStoreListener listener) { _listener = listener; products = new ProductCollection(); }

            public ProductCollection products { get; private set; }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void InitiatePurchase(string productId)
            {
                Host.nextFrame.Add(() =>
                {
                    var product = products.WithID(productId);
                    if (product == null) { _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                    if (!paymentsApproved) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    // The receipt always names GooglePlay and the transaction ID always has a
                    // "GPA." prefix, whatever Application.platform is, whereas Unity's receipts
                    // come from the store in use.
                    product.transactionID = "GPA." + Guid.NewGuid().ToString("N");
                    product.receipt = JsonUtility.ToJson(new Receipt { Store = "GooglePlay", TransactionID = product.transactionID, ProductId = productId, PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
                    if (product.definition.type != ProductType.Consumable) _owned[productId] = product.receipt;
                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) pendingPurchases.Add(productId);
                });
            }

            public void ConfirmPendingPurchase(Product product) { pendingPurchases.Remove(product.definition.id); }

            public Dictionary<string, string> GetProductJSONDictionary()
            {
                // Only productId and price_amount_micros are given here, whereas Google Play's
                // product JSON carries more fields; a price of 0.99 gives 990000.
                return products.list.ToDictionary(p => p.definition.storeSpecificId, p => "{\"productId\":\"" + p.definition.id + "\",\"price_amount_micros\":" + (long)(p.metadata.localizedPrice * 1000000) + "}");
            }

            // Hands each owned product to the listener again, then answers.
            public void RestoreTransactions(Action<bool> callback)
            {
                Host.nextFrame.Add(() =>
                {
                    foreach (var product in products.list.Where(p => _owned.ContainsKey(p.definition.id))) _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    callback(true);
                });
            }
        }
    }
}
