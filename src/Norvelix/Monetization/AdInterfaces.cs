namespace Norvelix.Monetization
{
    public interface IAdsManager
    {
        void UpdateAdManager(float dt);
    }

    /// <summary>
    /// An interstitial network. Show answers false when no ad is loaded.
    /// </summary>
    public interface IInterstitial
    {
        int Order { get; }
        bool ShowInterstitial();
    }

    /// <summary>
    /// A rewarded-video network. Show answers false when no ad is loaded; the listener hears the reward.
    /// </summary>
    public interface IReward
    {
        int Order { get; }
        bool ShowReward(IRewardAdListener listener);
    }

    public interface IRewardAdListener
    {
        void OnRewarded();
    }

    public interface IBanner
    {
        void Show(bool flag);
    }

    [System.Serializable]
    public struct KidozData
    {
        public bool m_shouldLoad;
        public string m_publisherId;
        public string m_securityToken;
    }

    [System.Serializable]
    public struct RewardKidozData
    {
        public int m_showOrder;
    }

    [System.Serializable]
    public struct InterstitialKidozData
    {
        public int m_showOrder;
    }
}
