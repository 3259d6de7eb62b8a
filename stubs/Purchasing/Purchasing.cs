// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): billing is a stand-in store.
// Initialisation succeeds with the products asked for; a purchase answers unpaid (it fails as
// PaymentDeclined) unless a test sets StandInStore.NextPurchasePays, which lets the next purchase
// go through ProcessPurchase with a fake receipt (that the receipt check then refuses).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable is declared here; Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }

    public enum PayoutType { Other, Currency }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// Both module arguments are ignored in this stub; in Unity IAP they pick the stores the
        /// builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            Products.AddRange(products);
            return this;
        }
    }

    public class PayoutDefinition
    {
        public PayoutDefinition(PayoutType type, string subtype, double quantity)
        {
            this.type = type;
            this.subtype = subtype;
            this.quantity = quantity;
        }

        public PayoutType type { get; }
        public string subtype { get; }
        public double quantity { get; }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// Only id and payout are kept; storeSpecificId, type and enabled are dropped, whereas
        /// Unity IAP's ProductDefinition exposes them as properties.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled, PayoutDefinition payout)
        {
            this.id = id;
            this.payout = payout;
        }

        public string id { get; }
        public PayoutDefinition payout { get; }
    }

    /// <summary>The store's price data; the stand-in store prices everything at 0.99 USD.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product gets the same fixed price here; in Unity IAP the metadata comes from the
        /// store's product data.
        /// </summary>
        public ProductMetadata metadata { get; } = new ProductMetadata("$0.99", 0.99m, "USD");
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _all;

        internal ProductCollection(IEnumerable<Product> all) => _all = all.ToList();

        public Product WithID(string id) => _all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The stand-in store opens at once with the products asked for.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products);
            Debug.Log($"Purchasing: stand-in store initialised with {builder.Products.Count} products");
            // The listener is called synchronously, before Initialize returns; in Unity IAP
            // initialisation completes later and this callback arrives asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The stand-in store. A purchase is declined (OnPurchaseFailed, PaymentDeclined) unless a test
    /// has set NextPurchasePays: then that one purchase goes to ProcessPurchase with a fake receipt,
    /// and the switch turns itself off.
    /// </summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>Test switch: the next purchase pays. Only a test's own call sets it.</summary>
        public static bool NextPurchasePays { get; set; }

        private static int _lastTransaction;
        private readonly IStoreListener _listener;

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                Debug.Log($"Purchasing: unknown product '{productId}'");
                _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable, false, null)),
                    PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!NextPurchasePays)
            {
                Debug.Log($"Purchasing: '{productId}' declined by the stand-in store (unpaid)");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            NextPurchasePays = false;
            product.transactionID = "stand-in-" + ++_lastTransaction;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            Debug.Log($"Purchasing: '{productId}' paid in the stand-in store, transaction {product.transactionID}");
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
