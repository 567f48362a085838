// Stand-in for Unity IAP (UnityEngine.Purchasing): configuration, initialisation and the listener/controller/extension interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule { }

    public interface IStoreExtension { }

    public interface IStoreConfiguration { }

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
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface ITransactionHistoryExtensions : IStoreExtension
    {
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
        StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        string appReceipt { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The purchasing modules are ignored, whereas Unity IAP uses them to choose the store.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeIDs is ignored, so each product is known only by its own id and not by any
            // per-store id.
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            // The same Apple configuration is returned for every T, so asking for any other
            // configuration type fails with an invalid cast.
            return (T)(object)DeviceStore.configuration;
        }
    }

    public static class UnityPurchasing
    {
        // The store answers on a later frame, as the phone's store does
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = new List<ProductDefinition>(builder.products);
            DeviceStore.Later(() =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var store = new DeviceStore(listener, new ProductCollection(definitions));
                listener.OnInitialized(store, store);
            });
        }

        /// <summary>Stand-in only, for a test's own call: the next purchase is paid with this receipt.</summary>
        public static void AnswerNextPurchasePaid(string receipt)
        {
            DeviceStore.paidReceipt = receipt;
        }
    }
}
