// Stand-in for the in-app purchase library (UnityEngine.Purchasing): the store initialises with the game's products, knows no price for them and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    // Test-only switch: when set, a purchase reaches ProcessPurchase instead of failing. Nothing but a test sets it.
    public static class StoreStandIn
    {
        public static bool PayForTests;
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // No store account holds a price for the game's products: the price comes back empty.
            metadata = new ProductMetadata { localizedPriceString = string.Empty, isoCurrencyCode = string.Empty };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Every product reports itself purchasable in this stub, where Unity IAP gives false for a
        /// product the store did not return.
        /// </summary>
        public bool availableToPurchase
        {
            get { return true; }
        }

        /// <summary>
        /// No product ever has a receipt here, where Unity IAP reports true for a non-consumable or
        /// subscription the user owns.
        /// </summary>
        public bool hasReceipt
        {
            get { return false; }
        }

        public string receipt
        {
            get { return null; }
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored in this stub; Unity IAP uses them to choose which store to talk
        /// to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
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
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized runs before Initialize returns in this stub, whereas Unity IAP calls back
        /// later, once the store has replied, and may call OnInitializeFailed instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController store = new StoreController(listener, builder.products.Select(d => new Product(d)).ToList());
            listener.OnInitialized(store, store);
        }
    }

    class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public StoreController(IStoreListener listener, List<Product> all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        public ProductCollection products { get; private set; }

        // The answer comes on the next frame, as from a real store.
        public void InitiatePurchase(Product product)
        {
            Action answer = null;
            answer = () =>
            {
                EngineLoop.OnFrame -= answer;
                if (StoreStandIn.PayForTests)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            };
            EngineLoop.OnFrame += answer;
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        // Nothing was ever bought, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
