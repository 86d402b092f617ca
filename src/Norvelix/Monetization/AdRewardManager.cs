/*
 * Picks a rewarded-ad provider by Order and relays the reward to the caller's listener. Show
 * passes this manager, not the caller's listener, to the provider. When a provider reports a
 * reward, OnRewarded starts a Timer of 0.1. UpdateAdManager, driven by AdSystem.UpdateSystem,
 * calls the caller's listener once that timer ends and then forgets it. This way the caller is
 * notified from the update loop rather than from inside the ad SDK callback.
 */
using Norvelix.Chrono;
using System.Collections.Generic;
using UnityEngine;

namespace Norvelix.Monetization
{
    public class AdRewardManager : MonoBehaviour, IAdsManager, IRewardAdListener
    {
        private IRewardAdListener m_rewardListener;
        private Timer m_rewardedTimer;
        private HashSet<IReward> m_rewards = new HashSet<IReward>();

        public bool HasInitialized { get; private set; }

        public void Add(IReward reward)
        {
            this.m_rewards.Add(reward);
        }

        public void Show(IRewardAdListener listener)
        {
            // With no providers nothing happens, and the listener is not stored.
            if(m_rewards.Count > 0)
            {
                m_rewardListener = listener;
                // Same selection as for interstitials: lowest Order first, and failures are
                // removed from the copy until one shows or none remain.
                var copies = new HashSet<IReward>(this.m_rewards);
                while (true)
                {
                    IReward orderedAd = null;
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
                        if (orderedAd.ShowReward(this))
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

        public void UpdateAdManager(float dt)
        {
            if (m_rewardedTimer != null)
            {
                // A false return from UpdateTimer is treated as expiry. Clearing both the timer
                // and the listener ensures the reward is delivered once.
                if (!m_rewardedTimer.UpdateTimer(dt))
                {
                    m_rewardedTimer = null;
                    if (m_rewardListener != null)
                    {
                        m_rewardListener.OnRewarded();
                        m_rewardListener = null;
                    }
                }
            }
        }

        /// <summary>
        /// A second reward before the timer ends replaces the timer and restarts the delay.
        /// </summary>
        public void OnRewarded()
        {
            m_rewardedTimer = new Timer(0.1f);
        }
    }
}
