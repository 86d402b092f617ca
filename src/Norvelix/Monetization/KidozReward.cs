/*
 * Relays Kidoz rewarded completions to the listener from the latest ShowReward call, and requests
 * a new load after each close. The constructor requests no load, so the first ShowReward starts
 * one and returns false.
 */
namespace Norvelix.Monetization
{
    using Norvelix.Generic;
    using UnityEngine;
    public class KidozReward : IReward
    {

        private IRewardAdListener m_listener;

        public KidozReward(int order)
        {
            this.Order = order;
            KidozSDK.Kidoz.onRewardedDone += (s) =>
            {
                if(this.m_listener != null)
                    this.m_listener.OnRewarded();
            };
            KidozSDK.Kidoz.rewardedClose += (s) =>
            {
                KidozSDK.Kidoz.loadRewardedAd(false);
            };
        }

        public int Order { get; private set; }

        public bool ShowReward(IRewardAdListener listener)
        {
            // The listener is stored even when nothing is shown, so a later completion goes to the
            // most recent caller.
            this.m_listener = listener;
            if (KidozSDK.Kidoz.getIsRewardedLoaded())
            {
                KidozSDK.Kidoz.showRewarded();
                return true;
            }
            else
            {
                KidozSDK.Kidoz.loadRewardedAd(false);
                return false;
            }
        }
    }
}
