/*
 * Tests the ad system through the running game and on its own: interstitials shown on scene
 * changes, rewarded video with a delayed reward, no ads when the in-app store is off or a product
 * is owned, and single ad types. The test class passes itself as the reward listener and counts
 * rewards in m_rewarded. The private Ad class drives both managers directly, writing each show
 * attempt to a shared log so the order of attempts can be compared.
 */
using Dravatia.Pretend;
using Norvelix.Chrono;
using Norvelix.Monetization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AdTests : GameTest, IRewardAdListener {
	/// <summary>
	/// Counts OnRewarded calls, so a test can check that a reward is delivered exactly once and not
	/// repeated on later frames.
	/// </summary>
	private int m_rewarded;
	void IRewardAdListener.OnRewarded() => ++m_rewarded;

	/// <summary>
	/// Implements both ad interfaces with the same Show, so one instance can be added to the
	/// interstitial and the reward manager at once.
	/// </summary>
	private class Ad : IInterstitial, IReward {
		public List<string> m_log;
		public string m_name;
		public bool m_loaded;
		public int Order { get; set; }
		public bool ShowInterstitial() => Show();
		public bool ShowReward(IRewardAdListener listener) => Show();
		/// <summary>
		/// Logs every attempt. The return value tells the manager whether the ad ran, and a false
		/// result makes it try the next one.
		/// </summary>
		private bool Show() {
			m_log.Add(m_name + (m_loaded ? " shown" : " not loaded"));
			return m_loaded;
		}
	}

	[Fact]
	public void Interstitial_EveryThirdSceneChange_ShowsTheLoadedOneOfLowestOrder() {
		Start();
		Assert.Equal(1, Printed("[ad] Kidoz banner at TOP"));
		Run("Menu ToGame");
		Run("Menu ToGame");
		Assert.Equal(1, Printed("[ad] AdMob interstitial"));
		Assert.Equal(0, Printed("[ad] Kidoz interstitial"));
		Run("Menu ToGame");
		Run("Menu ToGame");
		Assert.Equal(0, Printed("[ad] Kidoz interstitial"));
		Run("Menu ToGame");
		Assert.Equal(1, Printed("[ad] Kidoz interstitial"));
		Assert.Equal(1, Printed("[ad] AdMob interstitial"));
	}

	[Fact]
	public void RewardedAd_TellsTheListener_0_1sAfterTheNetworkReportsIt() {
		Start();
		// The request line is printed at once, but the listener is not told yet.
		Sys<AdSystem>().GetManager<AdRewardManager>().Show(this);
		Assert.Equal(1, Printed("[ad] Unity Ads rewardedVideo"));
		// A frame alone is not enough. The reward waits on time passing.
		Game.Frame();
		Assert.Equal(0, m_rewarded);
		Run("wait 0.05");
		Assert.Equal(0, m_rewarded);
		// 0.05 s plus 0.1 s makes 0.15 s, past the 0.1 s delay, so the reward arrives. The extra
		// second below shows it is not repeated.
		Run("wait 0.1");
		Assert.Equal(1, m_rewarded);
		Run("wait 1");
		Assert.Equal(1, m_rewarded);
	}

	[Fact]
	public void RewardedAd_NotReadyYet_FallsThrough_AndAudienceNetworkLoadsOnce() {
		// Game.Start without a frame leaves the networks not yet ready.
		Game.Start();
		Assert.False(new UnityAdReward(1).ShowReward(this));
		AdRewardManager rewards = Sys<AdSystem>().GetManager<AdRewardManager>();
		// Two Show calls before any frame must request the load only once.
		rewards.Show(this);
		rewards.Show(this);
		Assert.Equal(1, Printed("[ad] Audience Network rewarded video requested"));
		// After one frame the load has finished, so the third Show plays it.
		Game.Frame();
		rewards.Show(this);
		Assert.Equal(1, Printed("[ad] Audience Network rewarded video"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NoAds_WhenIapIsOff_OrAProductIsOwned(bool owned) {
		// Owned writes a save with an owned product before Start so the persister loads it.
		// Otherwise the system's IAP flag is turned off before Start.
		if (owned) {
			Directory.CreateDirectory(Save);
			File.WriteAllText(Path.Combine(Save, "PtdPersister.json"), "{\"Products\":[\"pretend.unlock.school\"]}");
		}
		else {
			Game.Engine.GetComponentInChildren<NordetorPtdSystem>(true).m_iapOn = false;
		}
		Start();
		// Six changes, which is enough for two interstitials in the first test, plus a rewarded
		// show. Not a single "[ad]" line may appear, banner included.
		for (int i = 0; i < 6; ++i) {
			Run("Menu ToGame");
		}
		Sys<AdSystem>().GetManager<AdRewardManager>().Show(this);
		Run("wait 1");
		Assert.DoesNotContain("[ad]", Out.ToString());
	}

	[Fact]
	public void AdMobBanner_And_UnityAdInterstitial() {
		Start();
		// The banner appears only after a frame. Hiding it and showing it again prints its line a
		// second time.
		var banner = new AdMobBanner(new BannerAdmobData { m_unitIdAndroid = "banner" });
		Assert.Equal(0, Printed("[ad] AdMob banner at Top"));
		Game.Frame();
		Assert.Equal(1, Printed("[ad] AdMob banner at Top"));
		banner.Show(false);
		Assert.Equal(1, Printed("[ad] AdMob banner hidden"));
		banner.Show(true);
		Assert.Equal(2, Printed("[ad] AdMob banner at Top"));

		var unity = new UnityAdInterstitial(new UnityAdData { m_gameIdAndroid = "game" });
		Assert.True(unity.ShowInterstitial());
		Assert.Equal(1, Printed("[ad] Unity Ads interstitial"));
	}

	[Fact]
	public void Managers_ShowTheLoadedAdOfLowestOrder_FallingBackToTheNext() {
		var log = new List<string>();
		var obj = new GameObject("ads");
		AdInterstitialManager interstitials = obj.AddComponent<AdInterstitialManager>();
		AdRewardManager rewards = obj.AddComponent<AdRewardManager>();
		foreach (var ad in new[] { new Ad { m_name = "c", Order = 3, m_loaded = true }, new Ad { m_name = "a", Order = 1 }, new Ad { m_name = "b", Order = 2, m_loaded = true } }) {
			ad.m_log = log;
			interstitials.Add(ad);
			rewards.Add(ad);
		}
		// Before Init, Show does nothing.
		interstitials.Show();
		Assert.Empty(log);

		// With Init(2), the first AddInterval shows nothing and the second shows an interstitial.
		interstitials.Init(2);
		interstitials.AddInterval();
		Assert.Empty(log);
		interstitials.AddInterval();
		rewards.Show(this);
		// Each manager tries a (Order 1), which is not loaded, then b, and stops there. c is never
		// tried.
		Assert.Equal(new[] { "a not loaded", "b shown", "a not loaded", "b shown" }, log);
	}

	[Fact]
	public void CapacityData_AndTimer() {
		// A capacity of 3 accepts two Adds and refuses the third, and Reset restores it. The timer
		// returns true at 0.06 s elapsed and false at 0.12 s, once 0.1 s has passed.
		var capacity = new CapacityData(3);
		Assert.True(capacity.Add());
		Assert.True(capacity.Add());
		Assert.False(capacity.Add());
		capacity.Reset();
		Assert.True(capacity.Add());

		var timer = new Timer(0.1f);
		Assert.True(timer.UpdateTimer(0.06f));
		Assert.False(timer.UpdateTimer(0.06f));
	}
}
