/*
 * Drives the static Kidoz SDK interstitial. The constructor sets Order, requests the first load,
 * and subscribes handlers that reload after each close and log load failures. ShowInterstitial
 * shows a loaded ad and returns true. Otherwise it requests another load and returns false.
 */
namespace Norvelix.Monetization
{
    using Norvelix.Generic;
    using UnityEngine;
    public class KidozInterstitial : IInterstitial
    {
        public KidozInterstitial(int order)
        {
            Debug.Log("load kidoz interstitial");
            
            this.Order = order;
            
            KidozSDK.Kidoz.loadInterstitialAd(false);

            // These are static SDK events, so each instance created adds another reload-on-close
            // handler.
            KidozSDK.Kidoz.interstitialClose += (s) =>
            {
                KidozSDK.Kidoz.loadInterstitialAd(false);
            };

            KidozSDK.Kidoz.interstitialOnLoadFail += (s) =>
            {
                Debug.Log("failed to load this moronic kidoz ad");
                Debug.Log(s);
            };
        }

        public int Order { get; private set; }

        public bool ShowInterstitial()
        {
            Debug.Log("show kidoz interstitial");
            if (KidozSDK.Kidoz.getIsInterstitialLoaded())
            {
                KidozSDK.Kidoz.showInterstitial();
                return true;
            }
            Debug.Log("unable to load kidoz interstitial");
            KidozSDK.Kidoz.loadInterstitialAd(false);
            return false;
        }
    }
}
