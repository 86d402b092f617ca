/*
 * Connects StoreManager to Unity IAP, and defines the product record and the event classes the
 * adapter broadcasts. UnityStoreAdapter registers every catalogue product with the purchasing
 * module and, once initialization succeeds, keeps the controller and extension provider in static
 * fields. It turns each purchase, failure and restore result into an event passed to
 * StoreManager.BroadcastPurchaseEvent. Purchases and restores report NOT_INITIALIZED until
 * OnInitialized has run.
 */
namespace Norvelix.Monetization
{
    using UnityEngine;
    using UnityEngine.Purchasing;

    [System.Serializable]
    public struct StoreProductData
    {
        public string m_id;
        public ProductType m_type;

        public StoreProductData(string theId, ProductType theType)
        {
            m_id = theId;
            m_type = theType;
        }

        /// <summary>
        /// A product built from an id alone is consumable.
        /// </summary>
        public StoreProductData(string theId)
        {
            m_id = theId;
            m_type = ProductType.Consumable;
        }
    }

    public class PrePurchasePassEv
    {
		public UnityEngine.Purchasing.Product[] IAPProducts;
    }

    public class PrePurchaseFailEv
    {
        public InitializationFailureReason InitFailReason;
    }

    public class PostPurchaseSuccessEv
    {
        public string PurchaseId;
		public UnityEngine.Purchasing.Product IAPProduct;
    }

    public class PostPurchaseFailureEv
    {
        public PurchaseFailureReason FailureReason;
    }

    public class PurchasingEv
    {
        public PurchasingStatus Status;
    }

    public class RestoreEv
    {
        public RestorePurchaseStatus Status;
    }

    public class UnityStoreAdapter : IStoreListener, IStoreAdapter
    {
        /// <summary>
        /// These are static, so the controller outlives the adapter instance and is shared with any
        /// adapter created later.
        /// </summary>
        private static IStoreController m_storeController;
        private static IExtensionProvider m_storeExtensionProvider;

        private StoreManager m_storeManager;

        public UnityStoreAdapter(StoreManager storeManager)
        {
            // Initialization starts only while no controller has been stored by an earlier
            // success.
            if (m_storeController == null)
            {
                m_storeManager = storeManager;
                this.InitializePurchasing();
            }
        }

        public bool HasStoreInitialized => null != m_storeController && null != m_storeExtensionProvider;

        public void InitializePurchasing()
        {
            if (HasStoreInitialized)
            {
                return;
            }

            // Each catalogue entry is added with its id and product type.
            // UnityPurchasing.Initialize completes asynchronously, through either OnInitialized or
            // OnInitializeFailed.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var item in m_storeManager.StoreProducts)
            {
                builder.AddProduct(item.Key, item.Value.m_type);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void MakePurchase(string productId)
        {
            // There are three outcomes, each broadcast as a PurchasingEv. PURCHASING is sent
            // before InitiatePurchase when the product exists and is available. NOT_FOUND_ID is
            // sent when it is missing or unavailable, and NOT_INITIALIZED before initialization.
            // The final result arrives later through ProcessPurchase or OnPurchaseFailed.
            if (this.HasStoreInitialized)
            {
                var product = m_storeController.products.WithID(productId);
                if (null != product && product.availableToPurchase)
                {
                    PurchasingEv pe = new PurchasingEv();
                    pe.Status = PurchasingStatus.PURCHASING;
                    m_storeManager.BroadcastPurchaseEvent(pe);
                    m_storeController.InitiatePurchase(product);
                }
                else
                {
                    PurchasingEv pe = new PurchasingEv();
                    pe.Status = PurchasingStatus.NOT_FOUND_ID;
                    m_storeManager.BroadcastPurchaseEvent(pe);
                }
            }
            else
            {
                PurchasingEv pe = new PurchasingEv();
                pe.Status = PurchasingStatus.NOT_INITIALIZED;
                m_storeManager.BroadcastPurchaseEvent(pe);
            }
        }

        public void RestorePurchase()
        {
            if (!HasStoreInitialized)
            {
                PurchasingEv pe = new PurchasingEv();
                pe.Status = PurchasingStatus.NOT_INITIALIZED;
                m_storeManager.BroadcastPurchaseEvent(pe);
                return;
            }

            // Restore is attempted only on iOS and macOS players, through the Apple extension.
            // START is sent first, then SUCCESS or FAILED from the callback. Other platforms get
            // UNSUPPORTED_PLATFORM at once.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                RestoreEv pe = new RestoreEv();
                pe.Status = RestorePurchaseStatus.START;
                m_storeManager.BroadcastPurchaseEvent(pe);

                var apple = m_storeExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    RestoreEv r = new RestoreEv();
                    r.Status = (result) ? RestorePurchaseStatus.SUCCESS : RestorePurchaseStatus.FAILED;
                    m_storeManager.BroadcastPurchaseEvent(r);
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                RestoreEv pe = new RestoreEv();
                pe.Status = RestorePurchaseStatus.UNSUPPORTED_PLATFORM;
                m_storeManager.BroadcastPurchaseEvent(pe);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_storeController = controller;
            m_storeExtensionProvider = extensions;
            // Handing the product list to StoreManager lets its view render the products.
            m_storeManager.Prods = m_storeController.products.all;           
        }

        /// <summary>
        /// An initialization failure is broadcast as PrePurchaseFailEv. The controller stays null,
        /// so later purchases and restores report NOT_INITIALIZED.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            PrePurchaseFailEv pe = new PrePurchaseFailEv();
            pe.InitFailReason = error;
            m_storeManager.BroadcastPurchaseEvent(pe);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            PostPurchaseSuccessEv peEvent = new PostPurchaseSuccessEv();
            // Every processed purchase is reported as a success. IAPProduct is null for ids
            // outside the catalogue, while PurchaseId is always set. Returning Complete tells
            // Unity IAP the transaction is finished, so it is not replayed as pending on a later
            // launch.
            peEvent.IAPProduct = m_storeManager.StoreProducts.ContainsKey(args.purchasedProduct.definition.id) ? args.purchasedProduct : null;
            peEvent.PurchaseId = args.purchasedProduct.definition.id;
            m_storeManager.BroadcastPurchaseEvent(peEvent);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Only the failure reason is passed on; the product is not included in the event.
            PostPurchaseFailureEv pe = new PostPurchaseFailureEv();
            pe.FailureReason = failureReason;
            m_storeManager.BroadcastPurchaseEvent(pe);
        }
    }
}
