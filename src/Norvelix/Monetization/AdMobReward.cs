/*
 * Adapts the shared RewardBasedVideoAd singleton to IReward. The constructor subscribes to its
 * rewarded and closed events and starts the first load. Each close starts a new load with the same
 * unit id. ShowReward stores the listener that the rewarded event calls, and shows only if an ad
 * is loaded.
 */
using System;
using UnityEngine;


namespace Norvelix.Monetization
{
    using GoogleMobileAds.Api;

    [Serializable]
    public struct RewardAdmobData
    {
        public string m_unitIdIOS;
        public string m_unitIdAndroid;
        public int m_showOrder;
        public bool m_shouldLoad;

        public string UnitId => this.m_unitIdAndroid;
    }

    public class AdMobReward : IReward
    {

        private IRewardAdListener m_listener;

        public AdMobReward(RewardAdmobData admobData)
        {
            this.Order = admobData.m_showOrder;
            // The handlers go on the singleton, so each AdMobReward created adds another pair of
            // handlers.
            RewardBasedVideoAd.Instance.OnAdRewarded += (object sender, Reward e) =>
            {
                this.m_listener.OnRewarded();
            };
            RewardBasedVideoAd.Instance.OnAdClosed += (object sender, EventArgs e) =>
            {
                this.LoadAd(admobData.UnitId);
            };

            this.LoadAd(admobData.UnitId);
        }

        public int Order { get; private set; }

        public bool ShowReward(IRewardAdListener listener)
        {
            // The listener is stored before the loaded check, so it is replaced even when false is
            // returned.
            this.m_listener = listener;
            if (RewardBasedVideoAd.Instance.IsLoaded())
            {
                RewardBasedVideoAd.Instance.Show();
                return true;
            }
            else
                return false;
        }

        private void LoadAd(string unitId)
        {
            var request = new AdRequest.Builder().Build();
            RewardBasedVideoAd.Instance.LoadAd(request, unitId);
        }
    }
}
