// Stand-in for the Pangle ad SDK (ByteDance.Union): no ad network is reached. A rewarded video loads, and when
// shown it reports that it closed without a reward, unless a test's own call sets the outcome.
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical,
        Horizontal
    }

    public sealed class AdSlot
    {
        public string CodeId { get; private set; }
        public int RewardAmount { get; private set; }

        public sealed class Builder
        {
            private readonly AdSlot m_Slot = new AdSlot();

            public Builder SetCodeId(string codeId) { m_Slot.CodeId = codeId; return this; }
            public Builder SetImageAcceptedSize(int width, int height) { return this; }
            public Builder SetSupportDeepLink(bool support) { return this; }
            public Builder SetAdCount(int count) { return this; }
            public Builder SetRewardAmount(int amount) { m_Slot.RewardAmount = amount; return this; }
            public Builder SetUserID(string id) { return this; }
            public Builder SetOrientation(AdOrientation orientation) { return this; }
            public AdSlot Build() { return m_Slot; }
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public sealed class ExpressRewardVideoAd
    {
    }

    public sealed class RewardVideoAd
    {
        private readonly AdSlot m_Slot;
        private IRewardAdInteractionListener m_Listener;

        internal RewardVideoAd(AdSlot slot) { m_Slot = slot; }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { m_Listener = listener; }

        public void ShowRewardVideoAd()
        {
            m_Listener?.OnAdShow();
            if (SDK.RewardForTest)
            {
                m_Listener?.OnVideoComplete();
                m_Listener?.OnRewardVerify(true, m_Slot.RewardAmount, "reward");
            }
            m_Listener?.OnAdClose();
        }

        public void Dispose()
        {
            m_Listener = null;
        }
    }

    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            // Loading succeeds at once, inside the caller's call, and OnError is never called; the
            // real SDK loads over the network and reports to the listener later.
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
            listener.OnRewardVideoCached();
        }
    }

    public static class SDK
    {
        internal static bool RewardForTest;

        public static AdNative CreateAdNative() { return new AdNative(); }

        // Only a test's own call: shown videos reward the player from now on
        public static void SetRewardForTest(bool rewarded) { RewardForTest = rewarded; }
    }
}
