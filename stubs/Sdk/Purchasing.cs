// Stand-in for the engine's in-app purchasing API (UnityEngine.Purchasing), called members only; not the engine's code.
// No store is reachable: every purchase and restore answers unpaid unless a test's own call
// (StoreStandIn.MarkPaid) says the product was paid for.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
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

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type is ignored, whereas Unity IAP restores only non-consumables; here
        /// RestoreTransactions redelivers any paid id, consumable or not.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener);
            foreach (ProductDefinition d in builder.definitions)
            {
                store.products.all.Add(new Product(d));
            }
            StoreStandIn.Record("Initialize", null);
            // Unlike Unity IAP, which answers later and may call OnInitializeFailed, this always
            // succeeds and calls OnInitialized before Initialize returns.
            Host.Guard("IStoreListener.OnInitialized", () => listener.OnInitialized(store, store));
        }
    }

    // The store behind the controller and its extensions; the host side marks products paid.
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static readonly HashSet<string> _paid = new HashSet<string>();

        public static readonly List<string> Calls = new List<string>();

        private readonly IStoreListener _listener;
        private readonly ProductCollection _products = new ProductCollection();

        static StoreStandIn()
        {
            Host.Reset += () =>
            {
                _paid.Clear();
                Calls.Clear();
            };
        }

        internal StoreStandIn(IStoreListener listener)
        {
            _listener = listener;
        }

        // Test side only: from now on the store charges this product successfully.
        public static void MarkPaid(string productId)
        {
            _paid.Add(productId);
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        /// <summary>
        /// The outcome is reported before this returns, and an unpaid product always fails as
        /// UserCancelled. The result of ProcessPurchase is ignored, so a Pending purchase is never
        /// held or redelivered as Unity IAP would do.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            string id = product == null ? null : product.definition.id;
            Record("InitiatePurchase", id);
            if (id != null && _paid.Contains(id))
            {
                Deliver(product);
            }
            else
            {
                Host.Guard("IStoreListener.OnPurchaseFailed",
                    () => _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Record("RestoreTransactions", null);
            foreach (Product product in _products.all.ToArray())
            {
                if (_paid.Contains(product.definition.id))
                {
                    Deliver(product);
                }
            }
            if (callback != null)
            {
                Host.Guard("IAppleExtensions.RestoreTransactions", () => callback(true));
            }
        }

        private void Deliver(Product product)
        {
            Host.Guard("IStoreListener.ProcessPurchase", () => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        internal static void Record(string call, string argument)
        {
            Console.WriteLine("[Purchasing] " + call + (argument == null ? "" : " " + argument));
            Calls.Add(argument == null ? call : call + ":" + argument);
        }
    }
}
