/*
 * Sets the AppLovin SDK key from UnitId and initializes the SDK on construction. ShowInterstitial
 * asks the SDK to show an interstitial and returns true in every case. As a result, the manager's
 * selection loop stops at this provider whenever it is reached.
 */
using System;
using UnityEngine;

namespace Norvelix.Monetization
{

    [Serializable]
    public struct InterstitialAppLovinData
    {
        public string m_unitId;
        public int m_showOrder;
        public bool m_shouldLoad;

        public string UnitId => this.m_unitId;
    }

    public class AppLovinInterstitial : IInterstitial
    {
        public AppLovinInterstitial(InterstitialAppLovinData data)
        {
            Debug.Log("init applovin");
            this.Order = data.m_showOrder;
            AppLovin.SetSdkKey(data.UnitId);
            AppLovin.InitializeSdk();
        }

        public int Order { get; private set; }

        public bool ShowInterstitial()
        {
            Debug.Log("show applovin ads intertitial");
            AppLovin.ShowInterstitial();
            return true;
        }

        public void StartInterstitial(AdInterstitialManager manager)
        {
            
        }
    }
}
