/*
 * Tests the store: locked scenes opening the products popup, purchases that fail with the default
 * store or succeed with PaidStore, the restore platform check, the rules of CanOpenScene, and
 * purchases made too early. The class observes three message types and records each status or
 * failure reason as a string in m_events, so a test compares whole sequences. StartStore
 * subscribes only after Start, so earlier messages are not recorded.
 */
using Dravatia.Pretend;
using Norvelix.Generic;
using Norvelix.Monetization;
using Norvelix.Pretend;
using Norvelix.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest, IObserver<PurchasingEv>, IObserver<PostPurchaseFailureEv>, IObserver<RestoreEv> {
	private List<string> m_events = new List<string>();
	void IObserver<PurchasingEv>.ReceiveMessage(PurchasingEv message) => m_events.Add(message.Status.ToString());
	void IObserver<PostPurchaseFailureEv>.ReceiveMessage(PostPurchaseFailureEv message) => m_events.Add(message.FailureReason.ToString());
	void IObserver<RestoreEv>.ReceiveMessage(RestoreEv message) => m_events.Add(message.Status.ToString());

	/// <summary>A store that takes the payment: the tests' own, standing for a player who paid.</summary>
	private class PaidStore : IStoreController, IExtensionProvider {
		public IStoreListener m_listener;
		public ProductCollection products { get; set; }
		/// <summary>
		/// Calls the listener's ProcessPurchase at once, so a purchase completes inside the same
		/// Run call.
		/// </summary>
		public void InitiatePurchase(Product product) => m_listener.ProcessPurchase(new PurchaseEventArgs(product));
		/// <summary>
		/// Returns default, which is null for a reference type.
		/// </summary>
		public T GetExtension<T>() where T : IStoreExtension => default;
	}

	private StoreManager StartStore() {
		Start();
		StoreManager store = Sys<StoreManager>();
		store.Messenger.AddObserver<PurchasingEv>(this);
		store.Messenger.AddObserver<PostPurchaseFailureEv>(this);
		store.Messenger.AddObserver<RestoreEv>(this);
		return store;
	}

	[Fact]
	public void LockedScene_OpensItsProductsPopup_AndRemoveAdsOpensEntryZero() {
		StartStore();
		// Kitchen is refused and the popup opens on the all-rooms product. House opens freely.
		Assert.Equal("False", Run("PtdSystem CanOpenScene kitchen"));
		Assert.True(Active("StorePopup"));
		Assert.Equal("UNLOCK EVERY ROOM", Text("Description"));
		Assert.Equal("$2.99", Text("Price"));
		Assert.Equal("popup_pretend.unlock.all", Game.Find("StorePopup").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal("True", Run("PtdSystem CanOpenScene House"));

		// The popup is closed first, so the RemoveAds check sees it reopen with entry zero.
		Run("StorePopup ShowStoreView false");
		Run("Menu RemoveAds");
		Assert.True(Active("StorePopup"));
		Assert.Equal("UNLOCK EVERY ROOM", Text("Description"));
	}

	[Fact]
	public void Purchase_WithTheUnpaidStore_FailsAndRecordsNothing() {
		StartStore();
		Run("PtdSystem CanOpenScene kitchen");
		Run("StorePopup Purchase");
		// The default store declines: PURCHASING, then PaymentDeclined. Nothing is recorded, and
		// the popup and the lock both stay.
		Assert.Equal(new[] { "PURCHASING", "PaymentDeclined" }, m_events);
		Assert.False(Sys<GamePersisters>().GetPersister<PtdPersister>().HasAnyProduct());
		Assert.True(Active("StorePopup"));
		Assert.Equal("False", Run("PtdSystem CanOpenScene kitchen"));
	}

	[Fact]
	public void PaidPurchase_RecordsAndSaves_HidesTheBanner_ClosesThePopup_AndOpensItsScenes() {
		StoreManager store = StartStore();
		// Reads the private m_storeAdapter, the listener the store registered. Calling its
		// OnInitialized with PaidStore as controller and extension provider makes later purchases
		// succeed, with products built from store.Prods.
		var adapter = (IStoreListener)typeof(StoreManager).GetField("m_storeAdapter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
		var paid = new PaidStore { m_listener = adapter, products = new ProductCollection(store.Prods) };
		adapter.OnInitialized(paid, paid);

		Run("PtdSystem CanOpenScene kitchen");
		Run("StorePopup Purchase");
		// The product is saved to the file at once, the banner is hidden, the popup closes,
		// kitchen opens and ShouldShowAds turns false.
		Assert.True(Sys<GamePersisters>().GetPersister<PtdPersister>().ProductExists("pretend.unlock.all"));
		Assert.Contains("pretend.unlock.all", File.ReadAllText(Path.Combine(Save, "PtdPersister.json")));
		Assert.Equal(1, Printed("[ad] Kidoz banner hidden"));
		Assert.False(Active("StorePopup"));
		Assert.Equal("True", Run("PtdSystem CanOpenScene kitchen"));
		Assert.False(Sys<NordetorPtdSystem>().ShouldShowAds());
	}

	[Fact]
	public void RestorePurchase_RunsOnApplePlatformsOnly() {
		StartStore();
		// On the default platform restore reports UNSUPPORTED_PLATFORM. On IPhonePlayer it reports
		// START, then SUCCESS.
		Run("Menu RestorePurchase");
		Assert.Equal(new[] { "UNSUPPORTED_PLATFORM" }, m_events);

		m_events.Clear();
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run("Menu RestorePurchase");
		Assert.Equal(new[] { "START", "SUCCESS" }, m_events);
	}

	[Fact]
	public void CanOpenScene_FollowsIapOwnedProductsAndAdsRemoved() {
		StartStore();
		NordetorPtdSystem ptd = Sys<NordetorPtdSystem>();
		PtdPersister persister = Sys<GamePersisters>().GetPersister<PtdPersister>();

		// The all-rooms product does not open the school. The popup then shows the school product,
		// and "SCHOOL" and "school" name the same scene.
		persister.SetProduct("pretend.unlock.all");
		Assert.False(ptd.CanOpenScene("SCHOOL"));
		Assert.Equal("UNLOCK THE SCHOOL", Text("Description"));
		persister.SetProduct("pretend.unlock.school");
		Assert.True(ptd.CanOpenScene("school"));

		persister.Products.Clear();
		// With no products, either AdsRemoved or IAP off unlocks kitchen.
		persister.AdsRemoved = true;
		Assert.True(ptd.CanOpenScene("kitchen"));
		persister.AdsRemoved = false;
		ptd.m_iapOn = false;
		Assert.True(ptd.CanOpenScene("kitchen"));
	}

	[Fact]
	public void Purchase_BeforeTheStoreInitialized_OrOfAnUnknownId() {
		// Without a frame the store is not initialised, so a purchase reports NOT_INITIALIZED.
		Game.Start();
		StoreManager store = Sys<StoreManager>();
		store.Messenger.AddObserver<PurchasingEv>(this);
		store.PurchaseProduct("pretend.unlock.all");
		Assert.Equal(new[] { "NOT_INITIALIZED" }, m_events);

		Game.Frame();
		// After a frame, an unknown id sends no message and prints no "[store]" line.
		store.PurchaseProduct("no.such.product");
		Assert.Equal(new[] { "NOT_INITIALIZED" }, m_events);
		Assert.DoesNotContain("[store]", Out.ToString());
	}
}
