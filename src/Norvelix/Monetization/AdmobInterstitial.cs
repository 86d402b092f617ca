/*
 * Wraps one Google Mobile Ads InterstitialAd as an IInterstitial. The constructor records the unit
 * id and Order, then starts a load. ReloadAd creates the ad object on first use, with a close
 * handler that reloads, and then requests a new ad. ShowInterstitial shows a loaded ad; otherwise
 * it starts another load and returns false so the manager can try the next provider.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Norvelix.Monetization
{

    [Serializable]
    public struct InterstitialAdmobData
    {
        public string m_unitIdIOS;
        public string m_unitIdAndroid;
        public int m_showOrder;
        public bool m_shouldLoad;
        public string UnitId => this.m_unitIdAndroid;
    }

    public class AdMobInterstitial : IInterstitial
    {

        private string m_unitId;
        private InterstitialAd m_interstitial;


        public AdMobInterstitial(InterstitialAdmobData data)
        {
            m_unitId = data.UnitId;
            Order = data.m_showOrder;
            ReloadAd();
        }

        public int Order { get; private set; }

        public bool ShowInterstitial()
        {
            if (m_interstitial.IsLoaded())
            {
                Debug.Log("show admob ads");
                m_interstitial.Show();
                return true;
            }
            else
            {
                ReloadAd();
                return false;
            }
        }

        private void InitInternal()
        {
            m_interstitial = new InterstitialAd(m_unitId);
            m_interstitial.OnAdClosed += (object sender, EventArgs e) =>
            {
                ReloadAd();
            };
        }

        private void ReloadAd()
        {
            Debug.Log("load admob ads");
            // The ad object and its close handler are created once. Later reloads reuse the
            // object, so the handler is not added twice.
            if(m_interstitial == null)
            {
                InitInternal();
            }
            AdRequest request = new AdRequest.Builder().Build();
            m_interstitial.LoadAd(request);
        }

    }
}
