/*
 * Popup for one locked product. It caches the product list from the store, fills its texts from
 * the product matching the shown data, and buys whatever product was shown last.
 */
using Norvelix.Core;
using Norvelix.Monetization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Dravatia.Pretend {
	public class NordetorPtdStoreView : MonoBehaviour, IStoreView {

		public Image m_bg;
		public Text m_title;
		public Text m_desc;
		public Text m_price;

		private StoreManager m_manager;

		private string m_productId;
		private List<Product> m_products = new List<Product>();

		public void InitStoreView(CavEngine engine, StoreManager manager) {
			m_manager = manager;
			ShowStoreView(false);
		}

		public void OnPurchased(string prodId) {
			ShowStoreView(false);
		}

		/// <summary>
		/// Replaces the cached list used by Show to look products up.
		/// </summary>
		public void RenderStoreView(Product[] prods) {
			m_products = new List<Product>(prods);
		}

		public void ShowStoreView(bool flag) {
			gameObject.SetActive(flag);
		}

		/// <summary>
		/// If no cached product matches, the texts keep whatever they showed before, while the
		/// background still changes.
		/// </summary>
		public void Show(LockedStoreData storeData) {
			m_productId = storeData.ProductData.m_id;

			Product prod = m_products.Find(x => (null != x.definition) && x.definition.id == m_productId);
			if (null != prod) {
				m_title.text = string.Empty;
				m_desc.text = prod.metadata.localizedDescription.ToUpper();
				m_price.text = prod.metadata.localizedPriceString.ToUpper();
			}

			m_bg.sprite = storeData.BgPopUp;
			ShowStoreView(true);
		}

		/// <summary>
		/// Buys the id from the most recent Show call.
		/// </summary>
		public void Purchase() {
			m_manager.PurchaseProduct(m_productId);
		}
	}
}
