/*
 * Holds the shared state and event flow of the ad proxies. Subclasses check their own
 * preconditions in TryToPlayVideo and then call the base, which records the stage and marks the
 * proxy as playing. SDK results go through CallEvent, which defers the matching Call method on
 * TimerHeap. Complete and Cancel close the loading mask, resume updates and BGM, dispatch their
 * event and then dispatch Cached, while Invalid only clears the playing flag. Priority and
 * CompareTo let AdModel sort the proxies.
 */
using Player;

/// <summary>
/// 广告中介
/// </summary>
public class BaseAdProxy : MonoBehaviourEventListener<AdProxyEventType>,IAdProxy
{
    /// <summary>
    /// Config row set in Init; Priority and the log calls read it, so Init must run before the
    /// proxy is sorted or dispatches anything.
    /// </summary>
    protected AdProxyConfigLO m_Lo;
    protected bool m_IsPlaying;
    protected bool m_IsInit;

    protected AdStageType m_AdStageType; 

    public virtual void Init(AdProxyConfigLO lo)
    {
        // Init runs once; a second call keeps the first config.
        if (m_IsInit)
        {
            return;
        }

        m_IsInit = true;
        m_Lo = lo;
    }

    public virtual bool HasCache()
    {
        return false;
    }

    public virtual void PreLoadAd()
    {
    }

    public virtual void TryToPlayVideo(AdStageType type)
    {
        // The Admob and Pangolin proxies call this only after their own checks pass, so
        // m_IsPlaying marks a show that is actually under way.
        m_AdStageType = type;
        m_IsPlaying = true;
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.TryToPlayVideo);
    }

    /// <summary>
    /// Each SDK result becomes a deferred call on TimerHeap, so the state reset and the event
    /// dispatch run outside the SDK callback; an unlisted event type does nothing.
    /// </summary>
    protected virtual void CallEvent(AdProxyEventType eType)
    {
        //这里必须延迟执行因为会有提前移除监听的情况

        switch(eType)
        {
            case AdProxyEventType.Cached:
                Singleton<TimerHeap>.Instance.CallLaterForce(CallCached);
                break;
            case AdProxyEventType.Invalid:
                 Singleton<TimerHeap>.Instance.CallLaterForce(CallInvalid);
                break;
            case AdProxyEventType.Cancel:
                Singleton<TimerHeap>.Instance.CallLaterForce(CallCancel);
                break;
            case AdProxyEventType.Complete:
                Singleton<TimerHeap>.Instance.CallLaterForce(CallComplete);
                break;
        }
    }

    protected virtual void CallCached()
    {
        Singleton<LogMgr>.Instance.LogWarning("视频缓存完毕", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
        DispatchEvent(AdProxyEventType.Cached, null);
    }

    protected virtual void CallComplete()
    {
        Singleton<LogMgr>.Instance.LogWarning("播放广告完毕", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.ShowVideoComplete);
        // Closes the mask opened by the subclass TryToPlayVideo; updates resume only if no UI is
        // holding time paused, while BGM always resumes.
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);
        m_IsPlaying = false;

        if (!Singleton<UIManager>.Instance.IsPauseTime())
        {
            Singleton<UpdateManager>.Instance.Resume();
        }
        Singleton<AudioManager>.Instance.ResumeBgm();

        DispatchEvent(AdProxyEventType.Complete, this);
        // Cached is dispatched after every Complete and Cancel, whether or not a new video has
        // loaded yet.
        CallCached();
    }

    protected virtual void CallInvalid()
    {
        // Invalid leaves the mask, updates and BGM untouched; the Invalid paths in the subclass
        // TryToPlayVideo methods fire before any of them are paused.
        Singleton<LogMgr>.Instance.LogWarning("播放广告无效", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.NoneVideo);
        m_IsPlaying = false;
        DispatchEvent(AdProxyEventType.Invalid, this);
    }

    protected virtual void CallCancel()
    {
        Singleton<LogMgr>.Instance.LogWarning("播放广告取消", m_Lo.PlatformType.ToString(), m_Lo.AdProxyType);
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.ShowVideoFailed);
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);
        m_IsPlaying = false;
        if (!Singleton<UIManager>.Instance.IsPauseTime())
        {
            Singleton<UpdateManager>.Instance.Resume();
        }
        Singleton<AudioManager>.Instance.ResumeBgm();

        DispatchEvent(AdProxyEventType.Cancel, this);
        CallCached();
    }

    public virtual bool IsPlaying
    {
        get{ return m_IsPlaying; }
    }

    public AdStageType AdStageType
    {
        get {return m_AdStageType;}
    }

    #region 排序接口

    public int Priority
    {
        get
        {
            return m_Lo.Priority;
        }
    }

    /// <summary>
    /// Orders by ascending Priority, so List.Sort places lower values first. For example, with
    /// priorities 1 and 3 the proxy with 1 comes first, and AdModel tries it first. Equal
    /// priorities get a random result, so their order can change from one sort to the next.
    /// </summary>
    public int CompareTo(IAdProxy other)
    {
        //比较两个对象的优先级
        if (this.Priority > other.Priority)
        {
            return 1;
        }
        else if (this.Priority < other.Priority)
        {
            return -1;
        }
        else
        {
            //任意返回一个结果
            return RandomUtils.GetRandom(-1, 1);
        }
    }

    /// <summary>
    /// Only clears the playing flag; loaded SDK objects are left as they are.
    /// </summary>
    public virtual void Destroy()
    {
        m_IsPlaying = false;
    }

    #endregion
}
