// Stand-in for Unity IAP (UnityEngine.Purchasing): an app store that answers unpaid. Every purchase
// is declined unless a test approved it first (UnityPurchasing.ApprovePurchaseForTest). Prints "[Store]".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        public string transactionID { get; private set; }

        internal void SetTransaction(string a_transactionId)
        {
            transactionID = a_transactionId;
        }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => s_instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new();

        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        private static readonly List<string> s_approved = new();
        /// <summary>Non-consumables paid for (product id to transaction id).</summary>
        private static readonly Dictionary<string, string> s_owned = new();
        private static readonly HashSet<string> s_pending = new();
        private static int s_transactionCount;

        /// <summary>Ids of delivered purchases not yet completed or confirmed.</summary>
        public static IReadOnlyCollection<string> PendingPurchases => s_pending;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var t_store = new Store(listener, builder);
            // The listener is called back before Initialize returns. Unity IAP initializes
            // asynchronously and calls OnInitialized later.
            listener.OnInitialized(t_store, t_store);
        }

        /// <summary>The next purchase of this product is paid (tests only).</summary>
        public static void ApprovePurchaseForTest(string productId) => s_approved.Add(productId);

        public static void Reset()
        {
            s_approved.Clear();
            s_owned.Clear();
            s_pending.Clear();
            s_transactionCount = 0;
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_listener;

            public Store(IStoreListener a_listener, ConfigurationBuilder a_builder)
            {
                m_listener = a_listener;
                products = new ProductCollection(a_builder.m_products.Select(d => new Product(d)).ToArray());
                // A new store restores the transaction ids of owned non-consumables but delivers
                // nothing again. Unity IAP calls ProcessPurchase again for purchases still pending
                // from earlier.
                foreach (Product t_product in products.all.Where(p => s_owned.ContainsKey(p.definition.id)))
                {
                    t_product.SetTransaction(s_owned[t_product.definition.id]);
                }
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Console.WriteLine("[Store] purchase of an unknown product ignored");
                    return;
                }
                string t_id = product.definition.id;
                if (!s_approved.Remove(t_id))
                {
                    Console.WriteLine("[Store] purchase of " + t_id + " failed: PaymentDeclined");
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.SetTransaction("T" + ++s_transactionCount);
                if (product.definition.type == ProductType.NonConsumable)
                {
                    s_owned[t_id] = product.transactionID;
                }
                Console.WriteLine("[Store] purchase of " + t_id + " paid (" + product.transactionID + ")");
                // The listener's ProcessPurchase runs inside InitiatePurchase, before it returns.
                // A real store answers later, after the platform's purchase flow.
                Deliver(product);
            }

            public void ConfirmPendingPurchase(Product product) => Finish(product);

            public T GetExtension<T>() where T : IStoreExtension => this is T t_extension ? t_extension : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (Product t_product in products.all.Where(p => s_owned.ContainsKey(p.definition.id)))
                {
                    Console.WriteLine("[Store] restoring " + t_product.definition.id);
                    t_product.SetTransaction(s_owned[t_product.definition.id]);
                    Deliver(t_product);
                }
                // The callback always receives true here, even when nothing is owned, whereas a
                // real restore can report failure.
                callback?.Invoke(true);
            }

            /// <summary>Hands the purchase to the game; it stays pending until completed or confirmed.</summary>
            private void Deliver(Product a_product)
            {
                s_pending.Add(a_product.definition.id);
                if (m_listener.ProcessPurchase(new PurchaseEventArgs(a_product)) == PurchaseProcessingResult.Complete)
                {
                    Finish(a_product);
                }
                else if (s_pending.Contains(a_product.definition.id))
                {
                    Console.WriteLine("[Store] purchase of " + a_product.definition.id + " pending");
                }
            }

            private static void Finish(Product a_product)
            {
                if (s_pending.Remove(a_product.definition.id))
                {
                    Console.WriteLine("[Store] purchase of " + a_product.definition.id + " completed");
                }
            }
        }
    }
}
