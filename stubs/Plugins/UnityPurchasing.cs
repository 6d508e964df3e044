/*
 * Plain stand-in for Unity IAP (UnityEngine.Purchasing and .Security) with no billing service
 * behind it. Initialize answers at once with a store that lists the products the builder was
 * given (available, with no price known). Every purchase ends unpaid through OnPurchaseFailed;
 * only a test's own call to StoreStandIn.PayNextPurchase makes the next one pay, and then
 * ProcessPurchase gets a receipt that the stand-in issued. CrossPlatformValidator refuses every
 * receipt except one so issued, and GooglePlayTangle holds no key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Products added to a ConfigurationBuilder become Products of one StoreStandIn at Initialize,
    /// and that store serves as both controller and extension provider. A purchase either fails at
    /// once or, after PayNextPurchase, gets a receipt kept in a static table that
    /// CrossPlatformValidator looks up, so a receipt validates only in the process that issued it.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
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
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>A product's id in each store: store name to id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) m_Ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public ProductMetadata(string price, string currency) { localizedPriceString = price; isoCurrencyCode = currency; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        /// <summary>No store is reached, so no price is known.</summary>
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata("", "");
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Product[] m_Products;
        internal ProductCollection(IEnumerable<Product> products) { m_Products = products.ToArray(); }
        public Product[] all { get { return m_Products; } }
        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The store IDs are ignored in this stub, so every store knows the product by the given
        /// id; Unity IAP uses the id set for each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, builder.m_Products.Select(d => new Product(d)));
            // Here OnInitialized comes at once, within this call, and OnInitializeFailed never
            // comes; in Unity IAP the answer comes later, after the store replies.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store behind the stand-in: it answers every purchase unpaid unless a test said otherwise.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        static bool s_PayNext;
        static readonly Dictionary<string, Security.IPurchaseReceipt> s_Issued = new Dictionary<string, Security.IPurchaseReceipt>();

        readonly IStoreListener m_Listener;
        readonly ProductCollection m_Products;

        internal StoreStandIn(IStoreListener listener, IEnumerable<Product> products)
        {
            m_Listener = listener;
            m_Products = new ProductCollection(products);
        }

        /// <summary>For tests only: the next purchase (one) is paid and gets a receipt.</summary>
        public static void PayNextPurchase() { s_PayNext = true; }

        internal static Security.IPurchaseReceipt IssuedReceipt(string receipt)
        {
            Security.IPurchaseReceipt r;
            return receipt != null && s_Issued.TryGetValue(receipt, out r) ? r : null;
        }

        public ProductCollection products { get { return m_Products; } }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !m_Products.all.Contains(product))
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!s_PayNext)
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            s_PayNext = false;
            string transaction = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"test purchase of " + product.definition.id + "\"}";
            s_Issued[product.receipt] = new Security.GooglePlayReceipt(product.definition.id, transaction, DateTime.Now);
            // The result of ProcessPurchase is ignored here, so Pending keeps nothing for a later
            // confirmation, as Unity IAP would.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        internal GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate)
        {
            this.productID = productID; this.transactionID = transactionID; this.purchaseDate = purchaseDate;
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored in this stub; Unity IAP checks receipt signatures
        /// with them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        /// <summary>Refuses every receipt except one that the stand-in store issued for a test-paid purchase.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            var r = StoreStandIn.IssuedReceipt(unityIAPReceipt);
            if (r == null) throw new IAPSecurityException("receipt not issued by this store");
            return new[] { r };
        }
    }

    /// <summary>Holds the store's public key in a real build; this one holds none.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
