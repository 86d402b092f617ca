/*
 * Declares the store's status values and two contracts: an adapter that makes or restores
 * purchases, and a view that renders products, shows or hides itself and hears purchased ids.
 */
namespace Norvelix.Monetization
{
    using Norvelix.Core;
    using UnityEngine.Purchasing;

    public enum StoreType { Unity }

    public enum PurchasingStatus { PURCHASING, NOT_FOUND_ID, NOT_INITIALIZED }

    public enum RestorePurchaseStatus { START, SUCCESS, FAILED, UNSUPPORTED_PLATFORM }

    public interface IStoreAdapter
    {
        void MakePurchase(string productId);
        void RestorePurchase();
    }

    public interface IStoreView
    {
        void InitStoreView(CavEngine engine, StoreManager manager);
        void OnPurchased(string prodId);
        void RenderStoreView(Product[] prods);
        void ShowStoreView(bool flag);
    }
}
