/*
 * Wraps an Audience Network rewarded video with loaded and loading flags. The constructor does not
 * load, so the first ShowReward call starts the load and returns false. Once an ad is loaded,
 * ShowReward stores the listener and shows the video. Completion calls that listener, and closing
 * disposes the ad and immediately starts the next load.
 */
using System;
using UnityEngine;

namespace Norvelix.Monetization
{

    [Serializable]
    public struct RewardFBData
    {
        public string m_placementIdIOS;
        public string m_placementIdAndroid;
        public int m_showOrder;
        public bool m_shouldLoad;

        public string PlacementId => this.m_placementIdAndroid;
    }

    public class FBAdsReward : IReward
    {

        private AudienceNetwork.RewardedVideoAd m_rewarded;
        private AdRewardManager m_manager;
        private IRewardAdListener m_listener;
        private RewardFBData m_data;
        private bool m_isLoaded = false;
        private bool m_isLoading = false;

        public FBAdsReward(RewardFBData rewardData, AdRewardManager manager)
        {
            this.m_data = rewardData;
            this.m_manager = manager;
        }

        public int Order => m_data.m_showOrder;

        public bool ShowReward(IRewardAdListener listener)
        {
            Debug.Log("show rewarded fb ads");
            if (m_isLoaded)
            {
                this.m_listener = listener;
                m_rewarded.Show();
                m_isLoaded = false;
                return true;
            }
            else
            {
                // Only one load runs at a time. While it is pending, calls just return false.
                if (!this.m_isLoading)
                {
                    this.LoadAd();
                }
                return false;
            }
        }

        private void LoadAd()
        {
            m_isLoading = true;
            // Each load builds a fresh ad object, and the callbacks below are assigned to that
            // object's delegate fields.
            m_rewarded = new AudienceNetwork.RewardedVideoAd(this.m_data.PlacementId);

                m_rewarded.Register(this.m_manager.gameObject);

                m_rewarded.RewardedVideoAdDidLoad = delegate ()
                {
                    Debug.Log("fb rewarded is loaded");
                    m_isLoaded = true;
                    m_isLoading = false;
                };
			    m_rewarded.RewardedVideoAdDidClose = delegate ()
			    {
				    if(m_rewarded != null ) 
				    {
					    m_rewarded.Dispose ();
					    this.LoadAd();
				    }
			    }; 
    			
                // m_listener here is the one stored by the ShowReward call that showed this ad.
                m_rewarded.RewardedVideoAdComplete = delegate ()
                {
                    this.m_listener.OnRewarded();
                };

                m_rewarded.LoadAd ();
        }
    }
}
