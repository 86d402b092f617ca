/*
 * Wraps a Google Mobile Ads banner. The constructor initializes the SDK, creates a smart banner at
 * the top of the screen and requests an ad, which is shown as soon as it loads. Show(bool) then
 * shows or hides it. UnitId and AppId both return the Android ids.
 */
using UnityEngine;

namespace Norvelix.Monetization
{
    using GoogleMobileAds.Api;
    using System;

    [Serializable]
    public struct BannerAdmobData
    {
        public string m_unitIdIOS;
        public string m_appIdIOS;
        public string m_unitIdAndroid;
        public string m_appIdAndroid;

        public string UnitId => this.m_unitIdAndroid;
        public string AppId => this.m_appIdAndroid;
    }

    public class AdMobBanner : IBanner
    {
        private BannerView m_banner;

        public AdMobBanner(BannerAdmobData data)
        {
            MobileAds.Initialize(data.AppId);

            var request = new AdRequest.Builder().Build();
            m_banner = new BannerView(data.UnitId, AdSize.SmartBanner, AdPosition.Top);
            m_banner.OnAdLoaded += (object sender, System.EventArgs args) =>
            {
                m_banner.Show();
            };
            m_banner.LoadAd(request);
        }
        public void Show(bool flag)
        {
            if (flag)
                m_banner.Show();
            else
                m_banner.Hide();
        }
    }
}
