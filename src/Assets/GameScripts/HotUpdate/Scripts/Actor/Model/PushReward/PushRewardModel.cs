/*
 * Keeps one push-reward parser per configured offer, stores their PushRewardVo state in a cached
 * PushRewardModelVo and forwards each parser's Update event to its own listeners.
 * InitModelCacheData must run before Init, because it loads or seeds the cache that Init builds
 * the parsers from, and it also creates the ad proxy. It fronts that proxy too, locking camera and
 * clicks while a video plays and giving the caller's args back on completion.
 */
using System;
using System.Collections.Generic;

public class PushRewardModel : Model<PushRewardModel, PushRewardModelEventType>, ICameraLockHandler
{
    public override string ModelName
    {
        get
        {
            return "PushRewardModel";
        }
    }

    private Dictionary<int, IPushRewardParser> m_ParserStore = new Dictionary<int, IPushRewardParser>();
    private PushRewardModelVo m_ModelVo;
    
    private Action<bool, object> m_AdvertisingCallback;
    private object m_AdvertisingArgs;

    private IPushRewardProxy m_Proxy;
    private bool m_IsLockOperate;

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<PushRewardModelVo>(ModelName);
        // A first run seeds one entry per PushRewardConfigLO id with EndCoolTime 0, so every offer
        // starts with no cooldown.
        if (m_ModelVo == null)
        {
            m_ModelVo = new PushRewardModelVo();
            var iter = Player.PushRewardConfigLO.Dictionary.GetEnumerator();
            while (iter.MoveNext())
            {
                PushRewardVo vo = new PushRewardVo();
                vo.Id = iter.Current.Key;
                m_ModelVo.Store.Add(vo.Id, vo);
            }
            iter.Dispose();
        }
        m_Proxy = new YomobPushRewardProxy();
        m_Proxy.Init();
        Singleton<CameraManager>.Instance.AddLockHandler(this);
    }

    public void Init()
    {
        var iter = m_ModelVo.Store.GetEnumerator();
        while (iter.MoveNext())
        {
            Player.PushRewardConfigLO Lo = Player.PushRewardConfigLO.Get(iter.Current.Key);
            // The parser class comes from the config's type name and the instance comes from the
            // pool, which is why ClearCacheData hands each one back through Recover.
            IPushRewardParser parser = Singleton<PoolManager>.Instance.Impl(Type.GetType(Lo.Parser)) as IPushRewardParser;
            // Subscribed before parser.Init because Init can raise an offer and dispatch Update
            // synchronously.
            parser.AddEventListener(PushRewardModelEventType.Update, PushEventUpdateHandler);

            parser.Init(iter.Current.Value);
            // parser.Id equals the store key, so each id is added once.
            m_ParserStore.Add(parser.Id, parser);
        }
        iter.Dispose();
    }

    private void PushEventUpdateHandler(IEventListener<PushRewardModelEventType> target, object args)
    {
        // args is the parser whose offer changed.
        DispatchEvent(PushRewardModelEventType.Update, args);
    }

    public string GetDesc(int id)
    {
        if (m_ParserStore.ContainsKey(id))
        {
            return m_ParserStore[id].GetDesc();
        }
        return null;
    }

    public void WriteRewards(int id, float factor = 1f)
    {
        if (m_ParserStore.ContainsKey(id))
        {
            m_ParserStore[id].WriteRewards(factor);
        }
    }

    /// <summary>
    /// Null for unknown ids and for parsers without an open offer.
    /// </summary>
    public IPushRewardParser GetValidParser(int id)
    {
        return IsValid(id) ? m_ParserStore[id] : null;
    }

    /// <summary>
    /// 上次领取每日补给的天数
    /// </summary>
    public int LastDrawDailySupplyDay
    {
        get { return m_ModelVo.LastDrawDailySupplyDay; }
        set { m_ModelVo.LastDrawDailySupplyDay = value; }
    }

    public void Skip(int id)
    {
        if (m_ParserStore.ContainsKey(id))
        {
            m_ParserStore[id].Skip();
        }
    }

    public bool IsValid(int id)
    {
        return m_ParserStore.ContainsKey(id) && m_ParserStore[id].IsValid;
    }

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public List<int> GetValidParsers(PushRewardType type)
    {
        // Returns null, not an empty list, when no parser of that trigger type has an open offer.
        List<int> list = null;
        var iter = m_ParserStore.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.Lo.TriggerType == type && iter.Current.Value.IsValid)
            {
                if (list == null) list = new List<int>();
                list.Add(iter.Current.Key);
            }
        }
        iter.Dispose();
        return list;
    }

    public void PlayVideo(Action<bool, object> callback, string sid, object args = null)
    {
        if (m_Proxy == null || m_Proxy.IsPlaying)
        {
            return;
        }
        // Camera and clicks stay locked until PlayVideoComplete; when no ad can play, the proxy
        // completes synchronously and the lock is released within this call.
        m_IsLockOperate = true;
        m_AdvertisingCallback = callback;
        m_AdvertisingArgs = args;
        // The caller's args stay here and null goes to the proxy, so PlayVideoComplete hands back
        // m_AdvertisingArgs.
        m_Proxy.PlayVideo(PlayVideoComplete, sid, null);
    }

    private void PlayVideoComplete(bool result, object args)
    {
        m_IsLockOperate = false;
        if (m_AdvertisingCallback != null)
        {
            m_AdvertisingCallback(result, m_AdvertisingArgs);
        }
    }

    public bool IsLockCamera
    {
        get { return m_IsLockOperate; }
    }

    public bool IsLockClick
    {
        get { return m_IsLockOperate; }
    }

    public override void ClearCacheData()
    {
        if (m_Proxy != null)
        {
            m_Proxy.Destroy();
            m_Proxy = null;
        }
        Singleton<CameraManager>.Instance.AddLockHandler(this);
        var iter = m_ParserStore.GetEnumerator();
        while (iter.MoveNext())
        {
            // Recover detaches each parser from its VO and listeners before the store is cleared.
            Singleton<PoolManager>.Instance.Recover(iter.Current.Value);
        }
        iter.Dispose();
        m_ParserStore.Clear();
        m_ModelVo = null;
        base.ClearCacheData();
    }
}

public class PushRewardModelVo
{
    public Dictionary<int, PushRewardVo> Store = new Dictionary<int, PushRewardVo>();
    public int LastDrawDailySupplyDay;
}

public class PushRewardVo
{
    public int Id;
    /// <summary>
    /// Absolute end of the cooldown on the TimerHeap timestamp; 0 means no cooldown is pending.
    /// </summary>
    public float EndCoolTime;
}
