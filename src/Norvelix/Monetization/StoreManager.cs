/*
 * Front end for in-app purchases. InitSystem creates the Messenger, StartSystem binds an optional
 * IStoreView, and InitStore records the product catalogue and builds the store adapter through
 * StoreAdapterFactory. The adapter reports back in two ways: by setting Prods, which re-renders
 * the view, and by calling BroadcastPurchaseEvent, which sends events through the Messenger and
 * tells the view about successful purchases. PurchaseProduct and RestorePurchase forward to the
 * adapter, so InitStore must run first.
 */
namespace Norvelix.Monetization
{
    using Norvelix.Core;
    using Norvelix.Generic;
    using System.Collections.Generic;
    using UnityEngine;

    public class StoreManager : MonoBehaviour, ISystem
    {

        public GameObject m_viewObj;
        private IStoreAdapter m_storeAdapter;
        public Dictionary<string, StoreProductData> StoreProducts { get; private set; }

        private UnityEngine.Purchasing.Product[] m_prods;
        /// <summary>
        /// The setter redraws the view whenever the adapter supplies the product list. With no
        /// view, the list is only stored.
        /// </summary>
        public UnityEngine.Purchasing.Product[] Prods { get => m_prods;
            set {
                this.m_prods = value;
                if(this.View!=null)
                    this.View.RenderStoreView(this.m_prods);
            } }
        public CMessenger Messenger { get; private set; }

        public IStoreView View { get; private set; }

        public void InitSystem()
        {
            this.Messenger = new CMessenger();
        }

        public void StartSystem(CavEngine engine)
        {
            if(null != m_viewObj)
            {
                View = this.m_viewObj.GetComponent<IStoreView>();
                View.InitStoreView(engine, this);
            }
            
        }

        public void UpdateSystem(float dt)
        {
            
        }

        public void OnChangeScene(int index)
        {
            
        }

        public bool HasInitialized => null != this.m_storeAdapter;

        public void InitStore(IEnumerable<StoreProductData> storeProducts, StoreType storeType)
        {
            // Only the first call takes effect. Later calls return at once, whatever products or
            // type they pass.
            if (HasInitialized)
            {
                return;
            }
            this.StoreProducts = new Dictionary<string, StoreProductData>();
            foreach(var item in storeProducts)
            {
                // The catalogue is filled before the adapter is created, because the Unity adapter
                // reads StoreProducts while it initializes. A repeated m_id makes Add throw.
                StoreProducts.Add(item.m_id, item);
            }
            m_storeAdapter = new StoreAdapterFactory().Create(storeType, this);
        }

        public void ShowStore(bool flag)
        {
            if(this.View != null)
            {
                this.View.ShowStoreView(flag);
            }
        }

        public void PurchaseProduct(string productId)
        {
            Debug.Log("trying to find product id : " + productId);
            // Ids not in the catalogue are ignored, and no event is sent.
            if (this.StoreProducts.ContainsKey(productId))
            {
                Debug.Log("id found , make purchase : " + productId);
                this.m_storeAdapter.MakePurchase(productId);
            }
        }

        public void BroadcastPurchaseEvent<T>(T pe)
        {
            this.Messenger.BroadcastMessage<T>(pe);
            if(pe is PostPurchaseSuccessEv && this.View != null)
            {
                View.OnPurchased((pe as PostPurchaseSuccessEv).PurchaseId);
            }
        }

        public void RestorePurchase()
        {
            MonoBehaviour.print("restore purchase");
            m_storeAdapter.RestorePurchase();
        }
    }
}
