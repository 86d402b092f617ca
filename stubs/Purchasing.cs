// Stand-in for Unity IAP (UnityEngine.Purchasing): billing is not rebuilt. The stand-in store lists the
// products of its catalogue, which the host fills as a store's console would, and takes no payment:
// every purchase is declined and nothing is ever owned. Restoring finds nothing to restore.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition {
		public string id;
		public ProductType type;
	}

	public class ProductMetadata {
		public string localizedPriceString = string.Empty;
		public string localizedDescription = string.Empty;
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
	}

	public class ProductCollection {
		public ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
		public Product WithID(string id) => all.FirstOrDefault(product => product.definition.id == id);
	}

	public class PurchaseEventArgs {
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder {
		internal List<ProductDefinition> m_products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			m_products.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing {
		/// <summary>The store's listing, product id to its metadata; a product it lacks can't be bought.</summary>
		public static Dictionary<string, ProductMetadata> catalogue = new Dictionary<string, ProductMetadata>();

		/// <summary>Answers on the next frame: initialized with the configured products, or failed when the store lists none.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Product[] products = builder.m_products.Select(definition => new Product {
				definition = definition,
				metadata = catalogue.TryGetValue(definition.id, out ProductMetadata metadata) ? metadata : new ProductMetadata(),
				availableToPurchase = catalogue.ContainsKey(definition.id),
			}).ToArray();
			StandIn.Later(() => {
				if (products.Any(product => product.availableToPurchase)) {
					var store = new StandInStore(listener, new ProductCollection(products));
					listener.OnInitialized(store, store);
				}
				else {
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				}
			});
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions {
		private IStoreListener m_listener;

		public StandInStore(IStoreListener listener, ProductCollection products) {
			m_listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; }

		/// <summary>
		/// Every purchase here fails with PaymentDeclined on the next frame and ProcessPurchase is
		/// never called; Unity IAP charges through the platform's store and calls ProcessPurchase
		/// when a payment succeeds.
		/// </summary>
		public void InitiatePurchase(Product product) {
			StandIn.Show($"[store] purchase {product.definition.id} for {product.metadata.localizedPriceString}: payment declined");
			StandIn.Later(() => m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

		/// <summary>
		/// Reports success with nothing restored; with Unity IAP, restoring on Apple platforms
		/// first calls ProcessPurchase for each product the account owns.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) {
			StandIn.Show("[store] restore purchases: nothing to restore");
			StandIn.Later(() => callback(true));
		}
	}
}
