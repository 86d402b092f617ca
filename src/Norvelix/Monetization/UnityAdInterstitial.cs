/*
 * Initializes Unity Ads with the Android game id. When asked, it shows the default placement if
 * that is ready. Returning false when it is not ready lets the manager try the next provider.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Norvelix.Monetization
{
    [Serializable]
    public struct UnityAdData
    {
        public string m_gameIdIOS;
        public string m_gameIdAndroid;
        public int m_showOrder;
        public bool m_shouldLoad;

        public string GameId => this.m_gameIdAndroid;
    }

    public class UnityAdInterstitial : IInterstitial
    {

        public UnityAdInterstitial(UnityAdData adData)
        {
            this.Order = adData.m_showOrder;
            Advertisement.Initialize(adData.GameId);
        }

        public int Order { get; private set; }

        public bool ShowInterstitial()
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
