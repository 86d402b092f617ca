/*
 * Shows the Unity Ads "rewardedVideo" placement when it is ready. The listener is called only if
 * the result is Finished, so skipped or failed views give no reward. This class does not
 * initialize Unity Ads itself.
 */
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
            var options = new ShowOptions();
            options.resultCallback += delegate (ShowResult result)
            {
                if (result == ShowResult.Finished)
                {
                    listener.OnRewarded();
                }
            };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }
    }
}
