/*
 * Game-wide system that sets up purchases, ads, music and saved settings. On start it applies the
 * persisted language and volume, starts the store once with the locked-scene products, and, while
 * ads should show, registers reward sources and, once only, interstitial sources. Scene changes
 * switch background music and count interstitial intervals. Opening a scene is blocked and the
 * store popup shown when a product locking it is not owned. Purchase messages mark the product as
 * owned and save every persister.
 */
using Norvelix;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Generic;
using Norvelix.Locale;
using Norvelix.Monetization;
using Norvelix.Pretend;
using Norvelix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Dravatia.Pretend {

	/// <summary>
	/// Links one store product to the scenes it unlocks and the popup background. The first entry
	/// is special: the ads-removed flag unlocks its scenes, and RemoveAds shows its popup.
	/// </summary>
	[Serializable]
	public class LockedStoreData {
		public StoreProductData ProductData;
		public Sprite BgPopUp;
		public List<string> LockedScenes;
	}

	public class NordetorPtdSystem : PtdSystem, Norvelix.Generic.IObserver<PostPurchaseSuccessEv> {

		[Header("More Games Link")]
		public string MoreAndroid1 = "https://play.google.com/store/apps/details?id=com.example.moregames&hl=en";
		public string MoreIOS1 = "https://itunes.apple.com/us/app/more-games/id000000000?mt=8";

		[Header("IAP")]
		public bool m_iapOn;
		[ConditionalHide("m_iapOn", true)]
		public List<LockedStoreData> m_lockScenesProducts = new List<LockedStoreData>();

		[Header("ADS")]
		[ConditionalHide("m_iapOn", true)]
		public KidozData m_kidozData;

		[Header("INTERSTITIAL")]
		[ConditionalHide("m_iapOn", true)]
		public int m_interstitialAdsFrequency = 3;
        
		[Header("REWARDED")]
		[ConditionalHide("m_iapOn", true)]
		public RewardFBData m_rewardFb;
		[ConditionalHide("m_iapOn", true)]
		public UnityAdData m_rewardUnity;
		[ConditionalHide("m_iapOn", true)]
		public RewardAdmobData m_rewardAdmob;
		[ConditionalHide("m_iapOn", true)]
		public RewardKidozData m_rewardKidoz;
		[ConditionalHide("m_iapOn", true)]
		public InterstitialKidozData m_interstitialKidoz;
		[ConditionalHide("m_iapOn", true)]
		public InterstitialAdmobData m_interstitialAdmob;
		[ConditionalHide("m_iapOn", true)]
		public InterstitialFBData m_interstitialFacebook;
		[ConditionalHide("m_iapOn", true)]
		public InterstitialAppLovinData m_interstitialAppLovin;

		private AdSystem m_adsSystem;
		private AdInterstitialManager m_interstitialManager;
		private SfxManager m_sfxManager;
		private GamePersisters m_persisters;
		private PtdPersister m_ptdPersister;

		private StoreManager m_store;
		private NordetorPtdStoreView m_storeView;

		private const string m_bgmMenu = "bg_kids_menu";
		private const string m_bgmGame = "bg_kids_gameplay";

		/// <summary>
		/// Always returns the Android link field.
		/// </summary>
		public string MoreGameLink {
			get {
				return MoreAndroid1;
			}
		}

		/// <summary>
		/// The base start runs first, and then the store observer, so ReceiveMessage can update the
		/// persister fetched below.
		/// </summary>
		public override void StartSystem(CavEngine gameEngine) {
			base.StartSystem(gameEngine);

			m_store = gameEngine.GetSystem<StoreManager>();
			m_store.Messenger.AddObserver(this);
			// The store view is reached through this cast; Show in CanOpenScene and RemoveAds go
			// through it.
			m_storeView = m_store.View as NordetorPtdStoreView;

			m_adsSystem = gameEngine.GetSystem<AdSystem>();
			m_interstitialManager = m_adsSystem.GetManager<AdInterstitialManager>();

			m_persisters = gameEngine.GetSystem<GamePersisters>();

			m_ptdPersister = m_persisters.GetPersister<PtdPersister>();

			LocalizationManager locale = gameEngine.GetSystem<LocalizationManager>();
			// Saved language and volume are applied before any ad or store setup.
			locale.Lang = m_ptdPersister.Language;

			m_sfxManager = gameEngine.GetSystem<AudioSystem>().GetManager<SfxManager>();
			m_sfxManager.Volume = m_ptdPersister.SoundVolume;

			if (m_iapOn) {
                if (!m_store.HasInitialized) {
                    Debug.Log("init store");

                    // register iap data
                    List<StoreProductData> iapData = new List<StoreProductData>();
                    // Products are registered in list order.
                    for (int i = 0; i < m_lockScenesProducts.Count; ++i) {
                        iapData.Add(m_lockScenesProducts[i].ProductData);
                    }

                    // init store with unity iap
                    m_store.InitStore(iapData, StoreType.Unity);
                }

                // Reward sources are added on every start that reaches here; only the interstitial
                // block below checks whether it ran before.
                if (ShouldShowAds()) {
                    // ADS
                    // reward
                    AdRewardManager rewardManager = m_adsSystem.GetManager<AdRewardManager>();

                    // register reward
                    if (m_rewardFb.m_shouldLoad) {
                        rewardManager.Add(new FBAdsReward(m_rewardFb, rewardManager));
                    }
                    if (m_rewardUnity.m_shouldLoad) {
                        UnityEngine.Advertisements.Advertisement.Initialize(m_rewardUnity.GameId);
                        rewardManager.Add(new UnityAdReward(m_rewardUnity.m_showOrder));
                    }
                    if (m_rewardAdmob.m_shouldLoad) {
                        rewardManager.Add(new AdMobReward(m_rewardAdmob));
                    }
                    if (m_kidozData.m_shouldLoad) {
                        rewardManager.Add(new KidozReward(m_rewardKidoz.m_showOrder));
                    }

                    // interstitial
                    // Interstitial sources are registered once, so repeated starts do not add
                    // duplicates.
                    if (!m_interstitialManager.HasInitialized) {

                        // init requirement
                        m_interstitialManager.Init(m_interstitialAdsFrequency);

                        // register interstitial
                        if (m_kidozData.m_shouldLoad) {
                            KidozSDK.Kidoz.Create();
                            KidozSDK.Kidoz.init(m_kidozData.m_publisherId, m_kidozData.m_securityToken);
                            // The top banner loads only after Kidoz reports a successful init.
                            KidozSDK.Kidoz.initSuccess += (obj) => {
                                KidozSDK.Kidoz.loadBanner(true, KidozSDK.Kidoz.BANNER_POSITION.TOP);
                            };
                            m_interstitialManager.Add(new KidozInterstitial(m_interstitialKidoz.m_showOrder));
                        }
                        if (m_interstitialAdmob.m_shouldLoad) {
                            m_interstitialManager.Add(new AdMobInterstitial(m_interstitialAdmob));
                        }
                        if (m_interstitialFacebook.m_shouldLoad) {
                            m_interstitialManager.Add(new FBAdsInterstitial(m_interstitialFacebook, m_interstitialManager));
                        }
                        if (m_interstitialAppLovin.m_shouldLoad) {
                            m_interstitialManager.Add(new AppLovinInterstitial(m_interstitialAppLovin));
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Scene 0 plays the menu track. Any other scene stops it and starts the gameplay track
		/// only if it is not already playing, so the gameplay track carries on between gameplay
		/// scenes.
		/// </summary>
		public override void OnChangeScene(int index) {
			base.OnChangeScene(index);

			// sound
			if (index == 0) {
				m_sfxManager.StopAudioByName(m_bgmGame);
				m_sfxManager.PlaySound(m_bgmMenu, -1);
			}
			else {
				m_sfxManager.StopAudioByName(m_bgmMenu);
				if (!m_sfxManager.IsSoundPlaying(m_bgmGame)) {
					m_sfxManager.PlaySound(m_bgmGame, -1);
				}
			}

			// accumulate impression if user doesn't buy product
			if (!ShouldShowAds()) {
				return;
			}
			// The interval grows on every scene change while ShouldShowAds is true.
			m_interstitialManager.AddInterval();
		}

		/// <summary>
		/// Each product whose locked-scene list contains the id is checked in order, ignoring case.
		/// An owned product lets the check go on to later products, and the first product that is
		/// not owned blocks the scene and shows its popup.
		/// </summary>
		public override bool CanOpenScene(string sceneId) {
			if (!m_iapOn) {
				return true;
			}

			for (int i = 0; i < m_lockScenesProducts.Count; ++i) {
				if (m_lockScenesProducts[i].LockedScenes.FindIndex(y => y.Equals(sceneId, StringComparison.OrdinalIgnoreCase)) != -1) {
					// check if ads removed overrides this restriction
					if (i == 0 && m_ptdPersister.AdsRemoved) {
						return true;
					}

					// Ownership is checked against the persister by product id.
					bool hasBought = m_ptdPersister.ProductExists(m_lockScenesProducts[i].ProductData.m_id);
					if (!hasBought) {
						Debug.Log(m_lockScenesProducts[i].ProductData.m_id); 
                        m_storeView.Show(m_lockScenesProducts[i]);
                        return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A purchase id that matches no locked product is not recorded, but all persisters are
		/// still saved and the banner hidden.
		/// </summary>
		public void ReceiveMessage(PostPurchaseSuccessEv ev) {
			LockedStoreData storeData = m_lockScenesProducts.Find(x => x.ProductData.m_id == ev.PurchaseId);
			if (null != storeData) {
				m_ptdPersister.SetProduct(storeData.ProductData.m_id);
			}

			m_persisters.SaveAll();

			KidozSDK.Kidoz.hideBanner();
		}

		/// <summary>
		/// Sound is either full volume or muted. The setter also stores the volume, so the state
		/// survives a restart.
		/// </summary>
		public bool IsSoundOn {
			get {
				return m_sfxManager.Volume > 0f;
			}
			set {
				m_sfxManager.Volume = value ? 1f : 0f;
				m_ptdPersister.SoundVolume = m_sfxManager.Volume;
			}
		}

		/// <summary>
		/// Ads show only with IAP on, ads not removed and no product owned; any single purchase
		/// turns them off.
		/// </summary>
		public bool ShouldShowAds() {
			if (!m_iapOn) {
				return false;
			}

			if (m_ptdPersister.AdsRemoved) {
				return false;
			}

			return !m_ptdPersister.HasAnyProduct();
		}

		public void RestorePurchase() {
			m_store.RestorePurchase();
		}

		/// <summary>
		/// Always shows the first locked product's popup.
		/// </summary>
		public void RemoveAds() {
			m_storeView.Show(m_lockScenesProducts[0]);
		}
	}
}
