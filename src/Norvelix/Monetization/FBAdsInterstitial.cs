/*
 * Wraps an Audience Network interstitial using two flags: m_isLoading is set when a load starts,
 * and m_isLoaded when the load callback fires. ShowInterstitial shows only a loaded ad and clears
 * m_isLoaded. Otherwise it starts a load, unless one is already pending, and returns false. Each
 * LoadAd creates a new ad object, registered on the manager's GameObject, whose close callback
 * disposes it.
 */
using System;
using UnityEngine;

namespace Norvelix.Monetization
{

    [Serializable]
    public struct InterstitialFBData
    {
        public string m_placementIdIOS;
        public string m_placementIdAndroid;
        public int m_showOrder;
        public bool m_shouldLoad;

        public string PlacementId => this.m_placementIdAndroid;
    }


    public class FBAdsInterstitial : IInterstitial
    {
        private AdInterstitialManager m_manager;
        private AudienceNetwork.InterstitialAd m_interstitial;
        private InterstitialFBData m_data;
        private bool m_isLoaded = false;
        private bool m_isLoading = false;

        public FBAdsInterstitial(InterstitialFBData data, AdInterstitialManager manager)
        {
            this.m_data = data;
            this.m_manager = manager;
            LoadAd();
        }

        public int Order => m_data.m_showOrder;

        public bool ShowInterstitial()
        {
            if (m_isLoaded)
            {
                m_interstitial.Show();
                // The shown ad is not reloaded here. Both flags are now false, so the next
                // ShowInterstitial call starts the load and returns false.
                m_isLoaded = false;
                return true;
            }
            else
            {
                // Checking m_isLoading avoids replacing an ad object whose load has not finished.
                if (!this.m_isLoading)
                {
                    LoadAd();
                }
                return false;
            }
        }

        private void LoadAd()
        {
            m_isLoading = true;
            this.m_interstitial = new AudienceNetwork.InterstitialAd(this.m_data.PlacementId);

                m_interstitial.Register(this.m_manager.gameObject);

                m_interstitial.InterstitialAdDidLoad = delegate ()
                {
                    Debug.Log("fb interstitial is loaded");
                    m_isLoaded = true;
                    m_isLoading = false;
                };
			    m_interstitial.interstitialAdDidClose = delegate ()
			    {
				    if(m_interstitial != null ) 
					    m_interstitial.Dispose ();
			    }; 

                m_interstitial.LoadAd ();
        }
    }
}
