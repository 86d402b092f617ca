// Stand-ins for the ad services: Unity Ads (UnityEngine.Advertisements), AdMob (GoogleMobileAds.Api),
// Audience Network (AudienceNetwork), Kidoz (KidozSDK) and AppLovin. Ad services are not rebuilt: a
// stand-in loads an ad on the next frame after it is asked to, prints the ad or banner a player would see
// (and each Audience Network rewarded-video request), and reports the ad watched to the end and closed on
// the next frame.
using System;
using StandIns;
using UnityEngine;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		private static bool s_ready;

		public static void Initialize(string gameId) => StandIn.Later(() => s_ready = true);
		public static bool IsReady(string placementId = null) => s_ready;
		public static void Show() => StandIn.Show("[ad] Unity Ads interstitial");

		/// <summary>
		/// Whatever the placement, this stub reports Finished on the next frame, as if every ad
		/// were watched to the end; Unity Ads reports Skipped or Failed when the player skips or
		/// the ad can't be shown.
		/// </summary>
		public static void Show(string placementId, ShowOptions options) {
			StandIn.Show("[ad] Unity Ads " + placementId);
			StandIn.Later(() => options.resultCallback?.Invoke(ShowResult.Finished));
		}
	}
}

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class Reward : EventArgs { }

	public static class MobileAds {
		public static void Initialize(string appId) { }
	}

	public class InterstitialAd {
		private bool m_loaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) => StandIn.Later(() => m_loaded = true);
		public bool IsLoaded() => m_loaded;

		public void Show() {
			m_loaded = false;
			StandIn.Show("[ad] AdMob interstitial");
			StandIn.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}

	public class RewardBasedVideoAd {
		private static RewardBasedVideoAd s_instance;
		private bool m_loaded;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public static RewardBasedVideoAd Instance => s_instance ?? (s_instance = new RewardBasedVideoAd());
		public void LoadAd(AdRequest request, string adUnitId) => StandIn.Later(() => m_loaded = true);
		public bool IsLoaded() => m_loaded;

		/// <summary>
		/// This stub always rewards and then closes on the same frame and never fails to show; the
		/// AdMob plug-in rewards only a video watched through.
		/// </summary>
		public void Show() {
			m_loaded = false;
			StandIn.Show("[ad] AdMob rewarded video");
			StandIn.Later(() => {
				OnAdRewarded?.Invoke(this, new Reward());
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}

	public class BannerView {
		private AdPosition m_position;
		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_position = position; }
		/// <summary>
		/// Loading here only raises OnAdLoaded and prints nothing; the AdMob plug-in shows a loaded
		/// banner without a call to Show, while this stub prints one only when Show is called.
		/// </summary>
		public void LoadAd(AdRequest request) => StandIn.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
		public void Show() => StandIn.Show("[ad] AdMob banner at " + m_position);
		public void Hide() => StandIn.Show("[ad] AdMob banner hidden");
	}
}

namespace AudienceNetwork {
	public class InterstitialAd {
		private bool m_disposed;
		public Action InterstitialAdDidLoad;
		public Action interstitialAdDidClose;

		public InterstitialAd(string placementId) { }
		public void Register(GameObject gameObject) { }
		public void LoadAd() => StandIn.Later(() => { if (!m_disposed) InterstitialAdDidLoad?.Invoke(); });
		public void Dispose() => m_disposed = true;

		public void Show() {
			StandIn.Show("[ad] Audience Network interstitial");
			StandIn.Later(() => interstitialAdDidClose?.Invoke());
		}
	}

	public class RewardedVideoAd {
		private bool m_disposed;
		public Action RewardedVideoAdDidLoad;
		public Action RewardedVideoAdDidClose;
		public Action RewardedVideoAdComplete;

		public RewardedVideoAd(string placementId) { }
		public void Register(GameObject gameObject) { }
		public void LoadAd() {
			StandIn.Show("[ad] Audience Network rewarded video requested");
			StandIn.Later(() => { if (!m_disposed) RewardedVideoAdDidLoad?.Invoke(); });
		}
		public void Dispose() => m_disposed = true;

		public void Show() {
			StandIn.Show("[ad] Audience Network rewarded video");
			StandIn.Later(() => {
				RewardedVideoAdComplete?.Invoke();
				RewardedVideoAdDidClose?.Invoke();
			});
		}
	}
}

namespace KidozSDK {
	/// <summary>Needs Create, then init, which reports its success on the next frame; nothing loads before that.</summary>
	public static class Kidoz {
		public enum BANNER_POSITION { TOP, BOTTOM }

		private static bool s_created, s_initialized, s_interstitialLoaded, s_rewardedLoaded;

		public static event Action<string> initSuccess, interstitialClose, interstitialOnLoadFail, onRewardedDone, rewardedClose;

		public static void Create() => s_created = true;

		public static void init(string publisherId, string securityToken) {
			if (s_created) {
				StandIn.Later(() => {
					s_initialized = true;
					initSuccess?.Invoke(publisherId);
				});
			}
		}

		public static void loadBanner(bool autoShow, BANNER_POSITION position) {
			if (s_initialized) {
				StandIn.Show("[ad] Kidoz banner at " + position);
			}
		}

		public static void hideBanner() => StandIn.Show("[ad] Kidoz banner hidden");

		public static void loadInterstitialAd(bool autoShow) {
			if (s_initialized) {
				StandIn.Later(() => s_interstitialLoaded = true);
			}
			else {
				StandIn.Later(() => interstitialOnLoadFail?.Invoke("Kidoz is not initialized"));
			}
		}

		public static bool getIsInterstitialLoaded() => s_interstitialLoaded;

		public static void showInterstitial() {
			s_interstitialLoaded = false;
			StandIn.Show("[ad] Kidoz interstitial");
			StandIn.Later(() => interstitialClose?.Invoke(string.Empty));
		}

		public static void loadRewardedAd(bool autoShow) {
			if (s_initialized) {
				StandIn.Later(() => s_rewardedLoaded = true);
			}
		}

		public static bool getIsRewardedLoaded() => s_rewardedLoaded;

		public static void showRewarded() {
			s_rewardedLoaded = false;
			StandIn.Show("[ad] Kidoz rewarded video");
			StandIn.Later(() => {
				onRewardedDone?.Invoke(string.Empty);
				rewardedClose?.Invoke(string.Empty);
			});
		}
	}
}

/// <summary>AppLovin's plug-in: its interstitial is shown once the SDK is initialized.</summary>
public static class AppLovin {
	private static bool s_initialized;

	public static void SetSdkKey(string sdkKey) { }
	public static void InitializeSdk() => s_initialized = true;

	public static void ShowInterstitial() {
		if (s_initialized) {
			StandIn.Show("[ad] AppLovin interstitial");
		}
	}
}
