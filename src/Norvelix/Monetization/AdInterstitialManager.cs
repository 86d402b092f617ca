/*
 * Collects interstitial providers and shows one each time an event counter reaches its limit. Init
 * must run first: it creates the counter and enables Show. AddInterval advances the counter. When
 * the counter's Add reports false, the counter is reset and Show tries providers from the lowest
 * Order upward, stopping at the first one that shows an ad.
 */
using Norvelix.Chrono;
using System.Collections.Generic;
using UnityEngine;

namespace Norvelix.Monetization
{
    using Norvelix.Core;

    public class AdInterstitialManager : MonoBehaviour, IAdsManager
    {
        private CapacityData m_interval;
        private List<IInterstitial> m_interstitials = new List<IInterstitial>();

        public bool HasInitialized { get; private set; }

        public void Init(int maxInterval)
        {
            this.HasInitialized = true;
            this.m_interval = new CapacityData(maxInterval);
        }

        public void Add(IInterstitial interstitial)
        {
            // Duplicates are ignored, so each provider is tried at most once per Show.
            if (!this.m_interstitials.Contains(interstitial))
            {
                this.m_interstitials.Add(interstitial);
            }
        }

        public void Show()
        {
            if(!HasInitialized)
            {
                return;
            }
            if (this.m_interstitials.Count > 0)
            {
                // Working on a copy drops failed providers for this call only. Each pass picks the
                // lowest Order, so orders 2, 0, 1 are tried as 0, 1, 2. On a tie, the one added
                // first wins. The loop ends when one succeeds or the copy is empty.
                var copies = new List<IInterstitial>(this.m_interstitials);
                while (true)
                {
                    IInterstitial orderedAd = null;
                    foreach (var item in copies)
                    {
                        if (orderedAd == null)
                        {
                            orderedAd = item;
                        }
                        else
                        {
                            if (item.Order < orderedAd.Order)
                            {
                                orderedAd = item;
                            }
                        }
                    }
                    if (orderedAd != null)
                    {
                        if (orderedAd.ShowInterstitial())
                        {
                            return;
                        }
                        else
                        {
                            copies.Remove(orderedAd);
                        }
                    }
                    else
                        break;
                }
            }
        }

        public void AddInterval()
        {
            // A false return means the limit is reached. The counter restarts before Show, so the
            // next cycle counts afresh whether or not an ad appears.
            if (!m_interval.Add())
            {
                m_interval.Reset();
                this.Show();
            }
        }

        public void UpdateAdManager(float dt)
        {
            
        }
    }
}
