// Stand-in for Unity IAP's store side (UnityPurchasing, IStoreListener, IStoreController and the
// result enums): a store with no payment. Initialize offers the configured products at once; every
// purchase fails as not paid (PaymentDeclined), except one that a test's own call marked paid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider { }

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
        void InitiatePurchase(string productId);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        class ExtensionProvider : IExtensionProvider { }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Debug.Log("UnityPurchasing: no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Every product gets the same fixed price string and its id as title, unlike Unity
            // IAP, where this metadata comes from the store.
            var products = builder.products.Select(d => new Product(d, new ProductMetadata("0.99 USD", d.id))).ToArray();
            Debug.Log("UnityPurchasing: initialized with " + products.Length + " products");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }
    }

    public class StoreController : IStoreController
    {
        static readonly HashSet<string> _paid = new HashSet<string>();
        static int _transactions;
        readonly IStoreListener _listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        // Only tests call this: the next purchase of productId is paid.
        public static void MarkPaidForTest(string productId)
        {
            _paid.Add(productId);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(products.WithID(productId));
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogError("UnityPurchasing: purchase of an unknown product");
                return;
            }
            var id = product.definition.id;
            if (!_paid.Remove(id))
            {
                Debug.Log("UnityPurchasing: " + id + " not paid");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.hasReceipt = true;
            product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"test-" + ++_transactions + "\",\"Payload\":\"\"}";
            Debug.Log("UnityPurchasing: " + id + " paid");
            // The listener's result is only logged: a Pending result is not kept for a later
            // confirmation, as Unity IAP keeps it.
            Debug.Log("UnityPurchasing: " + id + " processed: " + _listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }
    }
}
