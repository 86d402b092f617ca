using UnityEngine;
using UnityEngine.Advertisements;

namespace Norvelix.Monetization
{
    public class UnityAdReward : IReward
    {
        public UnityAdReward(int order)
        {
            this.Order = order;
        }

        public int Order { get; private set; }

        public bool ShowReward(IRewardAdListener listener)
        {
            Debug.Log("show rewarded unity ads");
            if (!Advertisement.IsReady("rewardedVideo"))
            {
                return false;
            }
            var so = new ShowOptions();
            so.resultCallback += delegate (ShowResult obj)
            {
                if (obj == ShowResult.Finished)
                {
                    listener.OnRewarded();
                }
            };
            Advertisement.Show("rewardedVideo", so);
            return true;
        }
    }
}
