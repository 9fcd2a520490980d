// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid unless a test makes it sell.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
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

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition, string price)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPriceString = price };
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> list)
        {
            this.list = list;
        }

        public Product[] all { get { return list.ToArray(); } }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return module;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored here and a new builder is always returned; in Unity
            // IAP the modules passed in decide which store the configuration targets.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            StandInStore.Later(0f, store.Connect);
        }
    }

    // The stand-in store: answers on later frames, as a billing service does; sells only when a test sets WillSell.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool WillSell;                  // test-only switch: false = every purchase is declined
        public static string PriceString = "$2.99";   // the price the store reports for every product
        public static float AnswerSeconds = 0.5f;     // how long the store takes to answer a purchase or a restore

        private readonly IStoreListener listener;
        private readonly List<Product> list = new List<Product>();
        private bool purchasing;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(list);
            foreach (ProductDefinition d in definitions)
            {
                list.Add(new Product(d, PriceString) { availableToPurchase = true });
            }
        }

        public ProductCollection products { get; private set; }

        internal void Connect()
        {
            if (list.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            }
            else
            {
                listener.OnInitialized(this, this);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !list.Contains(product) || !product.availableToPurchase)
            {
                Later(0f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (purchasing)
            {
                Later(0f, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            purchasing = true;
            bool sells = WillSell;
            Later(AnswerSeconds, () =>
            {
                purchasing = false;
                if (!sells)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = Security.CrossPlatformValidator.Issue(product.definition.id, product.transactionID);
                // The PurchaseProcessingResult that comes back is ignored here, so Pending acts
                // like Complete; in Unity IAP, Pending keeps the transaction open until
                // ConfirmPendingPurchase is called.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        // Restores the non-consumables bought in this process (none unless a test made the store sell).
        public void RestoreTransactions(Action<bool> callback)
        {
            Later(AnswerSeconds, () =>
            {
                foreach (Product p in list.ToArray())
                {
                    if (p.hasReceipt && p.definition.type != ProductType.Consumable)
                    {
                        listener.ProcessPurchase(new PurchaseEventArgs(p));
                    }
                }
                if (callback != null)
                {
                    // The callback always gets true here; in Unity IAP it gets false when the
                    // restore fails.
                    callback(true);
                }
            });
        }

        private static Runner runner;

        internal static void Later(float seconds, Action action)
        {
            if (runner == null)
            {
                runner = new GameObject("UnityPurchasing").AddComponent<Runner>();
            }
            runner.StartCoroutine(Run(seconds, action));
        }

        private static IEnumerator Run(float seconds, Action action)
        {
            if (seconds > 0f)
            {
                yield return new WaitForSeconds(seconds);
            }
            else
            {
                yield return null;
            }
            action();
        }

        private class Runner : MonoBehaviour
        {
        }
    }
}
