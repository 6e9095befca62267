/*
 * Plays rewarded videos through the SDK's AdNative and acts as both the load listener and the
 * interaction listener. PreLoadAd requests one horizontal video for the config's code id.
 * OnRewardVideoAdLoad keeps the ad, but only OnRewardVideoCached makes HasCache true.
 * TryToPlayVideo pauses updates and BGM, opens the loading mask and shows the ad; on close the
 * result is Complete if the reward was verified and Cancel otherwise. Each outcome disposes the ad
 * and clears the load flags before the base class dispatches.
 */
using ByteDance.Union;
using Player;

public class PangolinAdProxy : BaseAdProxy, IRewardVideoAdListener, IRewardAdInteractionListener
{
    AdNative m_AdNative;
    RewardVideoAd m_RewardVideoAd;

    bool m_IsLoading;
    /// <summary>
    /// Set only by OnRewardVideoCached; holding the ad object alone is not enough for HasCache.
    /// </summary>
    bool m_IsVideoCached;
    /// <summary>
    /// Result of OnRewardVerify for the current show; it is reset before each show and after each
    /// close.
    /// </summary>
    bool m_IsRewardVerified;

    public override void Init(AdProxyConfigLO lo)
    {
        if (m_IsInit)
        {
            return;
        }
        // AdNative is created once; the m_IsInit guard above keeps a second Init from replacing
        // it.
        m_AdNative = SDK.CreateAdNative();
        m_IsPlaying = false;
        m_IsLoading = false;
        base.Init(lo);
    }

    public override bool HasCache()
    {
        return m_RewardVideoAd != null && m_IsVideoCached;
    }

    public override void PreLoadAd()
    {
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

        var adslot = GetSlot();
        if (adslot == null)
        {
            return;
        }

        // m_IsLoading blocks further requests until OnRewardVideoCached, OnError or an outcome
        // clears it.
        m_IsLoading = true;
        m_AdNative.LoadRewardVideoAd(adslot, this);
    }

    public void OnError(int code, string message)
    {
        // Load errors reach AdModel as Invalid, and CallInvalid drops any partly loaded ad so the
        // next PreLoadAd starts over.
        CallEvent(AdProxyEventType.Invalid);
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        Singleton<LogMgr>.Instance.LogWarning("获取到广告", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
        // A newer ad replaces and disposes the previous one before the interaction listener is
        // attached.
        if (m_RewardVideoAd != null)
        {
            m_RewardVideoAd.Dispose();
            m_RewardVideoAd = null;
        }
        m_RewardVideoAd = ad;
        m_RewardVideoAd.SetRewardAdInteractionListener(this);
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
        // Express ads are only logged, not stored, so they never make HasCache true.
        Singleton<LogMgr>.Instance.LogWarning("获取到广告(OnExpressRewardVideoAdLoad)", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
    }

    public void OnRewardVideoCached()
    {
        m_IsVideoCached = true;
        m_IsLoading = false;
        CallEvent(AdProxyEventType.Cached);
    }

    public void OnAdShow()
    {
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.ShowVideoSucceeded);
    }

    public void OnAdVideoBarClick()
    {
    }

    public void OnAdClose()
    {
        // Complete needs a verified reward; closing without one counts as Cancel.
        if (m_IsRewardVerified)
        {
            CallEvent(AdProxyEventType.Complete);
        }
        else
        {
            CallEvent(AdProxyEventType.Cancel);
        }
        // The flag can be reset here because the result is already chosen; the dispatch itself
        // runs later from TimerHeap.
        m_IsRewardVerified = false;
    }

    public void OnVideoComplete()
    {
    }

    public void OnVideoError()
    {
        // A playback error is reported as Cancel, which closes the mask and resumes the game just
        // as a user cancel does.
        CallEvent(AdProxyEventType.Cancel);
    }

    public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {
        m_IsRewardVerified = rewardVerify;
    }

    protected override void CallInvalid()
    {
        // Each outcome disposes the shown or loaded ad, so the next show needs a fresh load and
        // cache.
        if (m_RewardVideoAd != null)
        {
            m_RewardVideoAd.Dispose();
            m_RewardVideoAd = null;
        }

        m_IsLoading = false;
        m_IsVideoCached = false;
        base.CallInvalid();
    }

    protected override void CallCancel()
    {
        if (m_RewardVideoAd != null)
        {
            m_RewardVideoAd.Dispose();
            m_RewardVideoAd = null;
        }

        m_IsLoading = false;
        m_IsVideoCached = false;
        base.CallCancel();
    }

    protected override void CallComplete()
    {
        if (m_RewardVideoAd != null)
        {
            m_RewardVideoAd.Dispose();
            m_RewardVideoAd = null;
        }

        m_IsLoading = false;
        m_IsVideoCached = false;
        base.CallComplete();
    }

    public override void TryToPlayVideo(AdStageType type)
    {
        if (!m_IsInit)
        {
            CallEvent(AdProxyEventType.Invalid);
            return;
        }

        if (m_IsPlaying)
        {
            // A repeat call during a show is ignored and raises no event.
            return;
        }

        if (m_IsLoading)
        {
            // A load still in progress counts as having no video, so the caller is told Invalid
            // rather than kept waiting.
            CallEvent(AdProxyEventType.Invalid); 
            return;
        }

        if (!HasCache())
        {
            CallEvent(AdProxyEventType.Invalid);
            return;
        }

        base.TryToPlayVideo(type);
        Singleton<UpdateManager>.Instance.Pause();
        Singleton<AudioManager>.Instance.PauseBgm();
        Singleton<UIManager>.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading, LaMgr.GetLa("Loading_DefaultDesc"));

        // Cleared before showing so that a verification from an earlier show cannot turn this one
        // into Complete.
        m_IsRewardVerified = false;
        m_RewardVideoAd.ShowRewardVideoAd();
    }

    /// <summary>
    /// The code id comes from the config's Stage and the user id from ProxyId; the request asks for
    /// one 1920x1080 horizontal video with a reward amount of 1.
    /// </summary>
    private AdSlot GetSlot()
    {
        //AdOrientation.Horizontal 横版
        //AdOrientation.Vertical 竖版

        var slot = new AdSlot.Builder()
           .SetCodeId(m_Lo.Stage)
           .SetImageAcceptedSize(1920, 1080)//激励视频广告位传入屏幕的宽高，单位为px
           .SetSupportDeepLink(true)
           .SetAdCount(1)
           .SetRewardAmount(1)
           .SetUserID(m_Lo.ProxyId)
           .SetOrientation(AdOrientation.Horizontal)//设置广告视频期望播放方向：横版
           .Build();

        return slot;
    }
}
