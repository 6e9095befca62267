/*
 * Chooses and drives rewarded-video ad sources for the current app platform. InitModelCacheData
 * builds one proxy per config row that matches the platform, hooks its Complete, Invalid, Cancel
 * and Cached events, and sorts the list by priority. PlayVideo skips ads on PC or None platforms,
 * after the skip-ad purchase, or for a free stage, and answers true at once. Otherwise it stores
 * the caller's callback and plays the first proxy that holds a loaded video. The proxy's later
 * events come back through the handlers, which pass the result to that stored callback and queue
 * another preload.
 */
using Player;

public class AdModel : Model<AdModel, AdModelEventType>
{
    //广告播放完回调
    private System.Action<bool, object> m_AdvertisingCallback;

    //广告的参数
    private object m_AdvertisingArgs;

    private AppPlatformType m_PlatformType;

    /// <summary>
    /// Proxies for the current platform, in the order Sort left them; HasCache, PlayVideo and
    /// IsPlaying scan it front to back, so earlier entries win.
    /// </summary>
    private System.Collections.Generic.List<IAdProxy> m_Proxys = new System.Collections.Generic.List<IAdProxy>();

    public override string ModelName { get { return "AdModel"; } }

    /// <summary>
    /// 解析数据
    /// </summary>
    public override void InitModelCacheData()
    {
        // Proxies are built only while the list is empty, so a second call adds no duplicates and
        // subscribes no handler twice.
        if (m_Proxys.Count <= 0)
        {
            var dic = AdProxyConfigLO.Dictionary;
            var dicItor = dic.GetEnumerator();
            while (dicItor.MoveNext())
            {
                var lo = dicItor.Current.Value;
                // Only config rows whose platform equals the user's platform get a proxy; rows for
                // other platforms are skipped.
                if (lo.PlatformType == Model<UserModel, UserModelEventType>.Instance.AppPlatformType)
                {
                    var proxy = GetAdParser(lo.AdProxyType);
                    proxy.Init(lo);
                    ((IEventListener<AdProxyEventType>)proxy).AddEventListener(AdProxyEventType.Complete, PlayCompleteEventHandler);
                    ((IEventListener<AdProxyEventType>)proxy).AddEventListener(AdProxyEventType.Invalid, PlayInvalidEventHandler);
                    ((IEventListener<AdProxyEventType>)proxy).AddEventListener(AdProxyEventType.Cancel, PlayCancelEventHandler);
                    ((IEventListener<AdProxyEventType>)proxy).AddEventListener(AdProxyEventType.Cached, CachedEventHandler);
                    m_Proxys.Add(proxy);
                }
            }
            dicItor.Dispose();

            if (m_Proxys.Count > 0)
            {
                // Sorting goes through the proxies' CompareTo, which in BaseAdProxy puts lower
                // Priority values first and orders equal priorities at random.
                m_Proxys.Sort();
            }
        }
    }

    private IAdProxy GetAdParser(AdProxyType type)
    {
        // Each proxy is a component on its own new GameObject, named after the proxy type and
        // parented under the GameResMgr cache transform.
        var go = new UnityEngine.GameObject(type.ToString());
        go.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
        switch (type)
        {
            case AdProxyType.DefaultAdProxy:
                return go.AddComponent<DefaultAdProxy>();
            case AdProxyType.PangolinAdProxy:
                return go.AddComponent<PangolinAdProxy>();
            case AdProxyType.AdmobAdProxy:
                return go.AddComponent<AdmobAdProxy>();
        }
        return null;
    }

    /// <summary>
    /// 是否有缓存中的视频
    /// </summary>
    /// <returns></returns>
    public bool HasCache(AdStageType type)
    {
        // On PC, or with no platform set, HasCache answers true, because PlayVideo answers true
        // there without playing anything.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC || Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
        {
            return true;
        }

        if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.SkipAd))
        {
            return true;
        }

        // The stage type matters only here: a free stage counts as ready even when no proxy has a
        // video.
        if(Model<UserModel, UserModelEventType>.Instance.IsFreeAd(type))
        {
            return true;
        }

        for (int i = 0; i < m_Proxys.Count; i++)
        {
            IAdProxy proxy = m_Proxys[i];
            if (proxy.HasCache())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 预加载广告
    /// </summary>
    public void PreLoadAd()
    {
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC || Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
        {
            return;
        }

        if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.SkipAd))
        {
            return;
        }

        // Unlike HasCache and PlayVideo, preloading does not check IsFreeAd, so proxies still load
        // on stages that are free.
        for (int i = 0; i < m_Proxys.Count; i++)
        {
            IAdProxy proxy = m_Proxys[i];
            if (!proxy.HasCache())
            {
                proxy.PreLoadAd();
            }
        }
    }

    public override void SaveCacheData()
    {
    }

    /// <summary>
    /// 播放视频
    /// </summary>
    public void PlayVideo(System.Action<bool, object> callback, AdStageType type, object args = null)
    {
        // These three early exits match HasCache: the callback gets true with the caller's args at
        // once, nothing is stored, and no proxy is touched.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.PC || Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
        {
            callback?.Invoke(true, args);
            return;
        }

        if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(PayItemType.SkipAd))
        {
            callback?.Invoke(true, args);
            return;
        }

        if (Model<UserModel, UserModelEventType>.Instance.IsFreeAd(type))
        {
            callback?.Invoke(true, args);
            return;
        }

        //播放中，不能再次点击
        if (IsPlaying())
        {
            // A play request made while any proxy is still playing returns without calling the
            // callback, so the caller gets no answer for it.
            return;
        }

        if (m_Proxys.Count <= 0)
        {
            // Here too the callback is never invoked.
            Singleton<LogMgr>.Instance.LogWarning("没有可用的广告代理", ModelName);
            return;
        }

        if (m_Proxys.Count > 1)
        {
            // Re-sorting on each play means proxies with equal Priority may swap places between
            // plays, since ties compare at random.
            m_Proxys.Sort();
        }

        // The callback and args live in shared fields, not per proxy, so a later event from any
        // proxy is reported to the most recent caller.
        m_AdvertisingCallback = callback;
        m_AdvertisingArgs = args;

        IAdProxy validProxy = null;
        for (int i = 0; i < m_Proxys.Count; i++)
        {
            IAdProxy item = m_Proxys[i];
            if (item.HasCache())
            {
                validProxy = item;
                break;
            }
        }

        if (validProxy != null)
        {
            validProxy.TryToPlayVideo(type);
        }
        else
        {
            // With no loaded video anywhere, the caller hears false at once, and each proxy
            // without a cache is asked to load.
            m_AdvertisingCallback?.Invoke(false, m_AdvertisingArgs);
            PreLoadAd();
        }
    }

    /// <summary>
    /// 广告播放中
    /// </summary>
    public bool IsPlaying()
    {
        for (int i = 0; i < m_Proxys.Count; i++)
        {
            IAdProxy item = m_Proxys[i];
            if (item.IsPlaying)
            {
                return true;
            }
        }
        return false;
    }

    //播放完毕
    void PlayCompleteEventHandler(IEventListener<AdProxyEventType> target, object args)
    {
        // Preloading is queued on TimerHeap, and then the stored callback receives true; the
        // callback is not cleared afterwards.
        Singleton<TimerHeap>.Instance.CallLaterForce(PreLoadAd);
        m_AdvertisingCallback?.Invoke(true, m_AdvertisingArgs);
    }

    void PlayInvalidEventHandler(IEventListener<AdProxyEventType> target, object args)
    {
        // Invalid and Cancel both report false; only Complete reports true.
        m_AdvertisingCallback?.Invoke(false, m_AdvertisingArgs);
    }

    void PlayCancelEventHandler(IEventListener<AdProxyEventType> target, object args)
    {
        m_AdvertisingCallback?.Invoke(false, m_AdvertisingArgs);
    }

    void CachedEventHandler(IEventListener<AdProxyEventType> target, object args)
    {
        // A Cached event from any proxy is re-dispatched as the model's own Cached event with null
        // args.
        DispatchEvent(AdModelEventType.Cached, null);
    }

    public override void ClearCacheData()
    {
        base.ClearCacheData();
    }
}
