using GoogleMobileAds.Api;

/// <summary>
/// Rewarded-ad proxy over Google Mobile Ads; holds one RewardedAd at a time and discards it after
/// every play outcome.
/// </summary>
public class AdmobAdProxy : BaseAdProxy
{
    bool m_IsLoading;
    bool m_IsGetReward;

    RewardedAd m_RewardAd;
    public override void Init(Player.AdProxyConfigLO lo)
    {
        m_Lo = lo;

        // m_IsInit is set only inside the callback, so PreLoadAd and TryToPlayVideo treat the
        // proxy as not ready until MobileAds.Initialize finishes. m_Lo is replaced on every call.
        if (!m_IsInit)
        {
            MobileAds.Initialize(initStatus =>
            {
                m_IsInit = true;
                Singleton<LogMgr>.Instance.LogWarning("初始化代理", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
            });
        }
    }

    public override bool HasCache()
    {
        return m_RewardAd != null && m_RewardAd.IsLoaded();
    }

    public override void PreLoadAd()
    {
        if (!m_IsInit)
        {
            return;
        }

        if (HasCache())
        {
            return;
        }

        if (m_IsPlaying)
        {
            return;
        }

        if (m_IsLoading)
        {
            return;
        }

        // A created but not yet loaded ad blocks another load; only DestroyRewardAd clears it
        // after an outcome.
        if(m_RewardAd != null)
        {
            return;
        }

        m_IsLoading = true;

        var request = new AdRequest.Builder().Build();

        // The config's Stage value is used as the ad unit id.
        m_RewardAd = GetRewardAd(m_Lo.Stage);

        m_RewardAd.LoadAd(request);
    }

    private RewardedAd GetRewardAd(string unitId)
    {
        var rewardAd = new RewardedAd(unitId);

        // Called when an ad request has successfully loaded.
        rewardAd.OnAdLoaded += HandleRewardedAdLoaded;
        // Called when an ad request failed to load.
        rewardAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        // Called when an ad is shown.
        rewardAd.OnAdOpening += HandleRewardedAdOpening;
        // Called when an ad request failed to show.
        rewardAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        // Called when the user should be rewarded for interacting with the ad.
        rewardAd.OnUserEarnedReward += HandleUserEarnedReward;
        // Called when the ad is closed.
        rewardAd.OnAdClosed += HandleRewardedAdClosed;

        return rewardAd;
    }

    /// <summary>
    /// Unhooks every handler and drops the reference so the next PreLoadAd can build a new ad.
    /// </summary>
    private void DestroyRewardAd()
    {
        if(m_RewardAd != null)
        {
            // Called when an ad request has successfully loaded.
            m_RewardAd.OnAdLoaded -= HandleRewardedAdLoaded;
            // Called when an ad request failed to load.
            m_RewardAd.OnAdFailedToLoad -= HandleRewardedAdFailedToLoad;
            // Called when an ad is shown.
            m_RewardAd.OnAdOpening -= HandleRewardedAdOpening;
            // Called when an ad request failed to show.
            m_RewardAd.OnAdFailedToShow -= HandleRewardedAdFailedToShow;
            // Called when the user should be rewarded for interacting with the ad.
            m_RewardAd.OnUserEarnedReward -= HandleUserEarnedReward;
            // Called when the ad is closed.
            m_RewardAd.OnAdClosed -= HandleRewardedAdClosed;

            m_RewardAd = null;
        }
    }

    public void HandleRewardedAdLoaded(object sender, System.EventArgs args)
    {
        m_IsLoading = false;
        CallEvent(AdProxyEventType.Cached);
    }

    public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        Singleton<LogMgr>.Instance.LogWarning("Load Failed:", args);
        // m_IsLoading is reset by CallInvalid when this deferred event runs.
        CallEvent(AdProxyEventType.Invalid);
    }

    public void HandleRewardedAdOpening(object sender, System.EventArgs args)
    {
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.ShowVideoSucceeded);
    }

    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        CallEvent(AdProxyEventType.Cancel);
    }

    /// <summary>
    /// The reward flag decides the outcome: closing before a reward was earned counts as Cancel.
    /// </summary>
    public void HandleRewardedAdClosed(object sender, System.EventArgs args)
    {
        if (m_IsGetReward)
        {
            CallEvent(AdProxyEventType.Complete);
        }
        else
        {
            CallEvent(AdProxyEventType.Cancel);
        }
    }

    public void HandleUserEarnedReward(object sender, GoogleMobileAds.Api.Reward args)
    {
        m_IsGetReward = true;
    }

    /// <summary>
    /// Each outcome drops the ad and resets flags before the base dispatches, so listeners see a
    /// proxy with no cached ad.
    /// </summary>
    protected override void CallInvalid()
    {
        DestroyRewardAd();
        m_IsGetReward = false;
        m_IsLoading = false;
        
        base.CallInvalid();
    }

    protected override void CallCancel()
    {
        DestroyRewardAd();
        m_IsGetReward = false;
        m_IsLoading = false;
        
        base.CallCancel();
    }

    protected override void CallComplete()
    {
        DestroyRewardAd();
        m_IsGetReward = false;
        m_IsLoading = false;
        
        base.CallComplete();
    }

    /// <summary>
    /// Not initialised, still loading or no loaded ad report Invalid; a play already running is
    /// ignored with no event.
    /// </summary>
    public override void TryToPlayVideo(AdStageType type)
    {
        if (!m_IsInit)
        {
            CallEvent(AdProxyEventType.Invalid);
            return;
        }

        if (m_IsPlaying)
        {
            return;
        }

        if (m_IsLoading)
        {
            CallEvent(AdProxyEventType.Invalid);
            return;
        }

        if (!HasCache())
        {
            CallEvent(AdProxyEventType.Invalid);
            return;
        }

        base.TryToPlayVideo(type);
        // Updates, music and the loading mask stay this way until CallComplete or CallCancel
        // restores them.
        Singleton<UpdateManager>.Instance.Pause();
        Singleton<AudioManager>.Instance.PauseBgm();
        Singleton<UIManager>.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading, LaMgr.GetLa("Loading_DefaultDesc"));

        m_RewardAd.Show();
    }
}
