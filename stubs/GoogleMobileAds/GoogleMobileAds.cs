// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no ad network is reached. A rewarded ad loads, and when
// shown it reports that it closed without a reward, unless a test's own call sets the outcome.
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus
    {
    }

    public class MobileAds
    {
        internal static bool RewardForTest;

        public static void Initialize(Action<InitializationStatus> initCompleteAction) { initCompleteAction(new InitializationStatus()); }

        // Only a test's own call: shown ads reward the player from now on
        public static void SetRewardForTest(bool rewarded) { RewardForTest = rewarded; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardedAd
    {
        private bool m_Loaded;

        public RewardedAd(string adUnitId) { AdUnitId = adUnitId; }

        public string AdUnitId { get; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() { return m_Loaded; }

        public void LoadAd(AdRequest request)
        {
            m_Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!m_Loaded)
            {
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "Ad is not ready" });
                return;
            }
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            if (MobileAds.RewardForTest)
            {
                OnUserEarnedReward?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
