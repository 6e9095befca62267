/*
 * Tracks active player buffs and keeps running totals of their fixed and percentage bonuses for
 * each PlayerBuffType. AddBuff takes a pooled PlayerBuffParser, initialises it with a new
 * PlayerBuffVo and adds the config bonuses to the totals. RemoveBuff subtracts the same amounts
 * and returns the parser to the pool. Each parser watches its own end time and raises Finished,
 * which this model handles by calling RemoveBuff, so expiry and manual removal share one path.
 * Other code reads the totals through GetProFixValue and GetProFixRate.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;

/// <summary>
/// 玩家BUFF模型对象
/// </summary>
public class PlayerBuffModel : Model<PlayerBuffModel, PlayerBuffModelEventType>
{
    public override string ModelName => "PlayerBuffModel";
    /// <summary>
    /// buff解析器对象
    /// </summary>
    private Dictionary<int, PlayerBuffParser> m_ParserStore = new Dictionary<int, PlayerBuffParser>();
    /// <summary>
    /// buff的固定值收益
    /// </summary>
    private Dictionary<PlayerBuffType, int> m_ProfixValueStore = new Dictionary<PlayerBuffType, int>();
    /// <summary>
    /// buff的百分比收益
    /// </summary>
    private Dictionary<PlayerBuffType, float> m_ProfixRateValueStore = new Dictionary<PlayerBuffType, float>();
    /// <summary>
    /// 模型对象
    /// </summary>
    private PlayerBuffModelVo m_ModelVo;
    public override void InitModelCacheData() {
        // Loads the saved model object for this ModelName, or starts an empty one when none is
        // cached.
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<PlayerBuffModelVo>(ModelName, null);
        if (m_ModelVo == null)
        {
            m_ModelVo = new PlayerBuffModelVo();
        }
    }
    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="id"></param>
    public void AddBuild(int id)
    {
        // Forwards with isForever false, so a buff added this way is always timed.
        AddBuff(id, false);
    }

    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isForever">永久（支付购买所得）</param>
    public void AddBuff(int id, bool isForever)
    {
        // A buff id can be active only once. Re-adding a stackable (IsOverly) buff extends its end
        // time by the config Time and raises TimeUpdate; otherwise the call does nothing. Bonuses
        // are not added again, and isForever is ignored for a buff that is already active.
        if (m_ParserStore.ContainsKey(id))
        {
            PlayerBuffParser parser = m_ParserStore[id];
            if (parser.Lo.IsOverly)
            {
                parser.AddOverlyTime(parser.Lo.Time);
                DispatchEvent(PlayerBuffModelEventType.TimeUpdate, id);
            }
            return;
        }
        // 核心数据对象
        PlayerBuffConfigLO lo = PlayerBuffConfigLO.Get(id);
        PlayerBuffVo vo = new PlayerBuffVo();
        vo.Id = id;
        float time = Singleton<TimerHeap>.Instance.Timestamp;
        vo.StartTime = time;
        // A permanent buff ends at float.MaxValue, so the parser's end check does not pass. A
        // timed buff ends Time after now: a timestamp of 100 and a Time of 30 give 130.
        vo.EndTime = isForever ? float.MaxValue : time + lo.Time;
        PlayerBuffParser parser2 = Singleton<PoolManager>.Instance.Impl<PlayerBuffParser>();
        parser2.Init(vo);
        // Expiry is routed back to BuffCompleteHandler, which removes the buff through RemoveBuff.
        parser2.AddEventListener(PlayerBuffModelEventType.Finished, BuffCompleteHandler);
        m_ParserStore.Add(vo.Id, parser2);
        // 固定值收益分配
        if (lo.ProFix != null && lo.ProFix.Count > 0)
        {
            var enumerator = lo.ProFix.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Bonuses add up per type across buffs, so two active buffs that each give 10 to
                // the same type leave a total of 20.
                if (!m_ProfixValueStore.ContainsKey(enumerator.Current.Key))
                {
                    m_ProfixValueStore.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
                else
                {
                    PlayerBuffType type = enumerator.Current.Key;
                    m_ProfixValueStore[type] = m_ProfixValueStore[type] + enumerator.Current.Value;
                }
            }
            enumerator.Dispose();
        }
        // 百分比收益分配
        if (lo.ProFixRate != null && lo.ProFixRate.Count > 0)
        {
            var enumerator = lo.ProFixRate.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!m_ProfixRateValueStore.ContainsKey(enumerator.Current.Key))
                {
                    m_ProfixRateValueStore.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
                else
                {
                    // Rates add the same way: 0.1 and 0.05 on one type total 0.15.
                    m_ProfixRateValueStore[enumerator.Current.Key] += enumerator.Current.Value;
                }
            }
            enumerator.Dispose();
        }
        DispatchEvent(PlayerBuffModelEventType.Add, id);
    }
    /// <summary>
    /// 移除buff
    /// </summary>
    /// <param name="id"></param>
    public void RemoveBuff(int id)
    {
        if (m_ParserStore.ContainsKey(id))
        {
            PlayerBuffParser parser = m_ParserStore[id];
            // The entry is removed from the store before cleanup, so a second call with the same
            // id does nothing.
            m_ParserStore.Remove(id);
            PlayerBuffConfigLO lo = parser.Lo;
            // 固定值收益回收
            if (lo.ProFix != null && lo.ProFix.Count > 0)
            {
                var enumerator = lo.ProFix.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    PlayerBuffType key = enumerator.Current.Key;
                    // Subtracts exactly what AddBuff added; the key stays in the store, possibly
                    // at zero, rather than being removed.
                    m_ProfixValueStore[key] = m_ProfixValueStore[key] - enumerator.Current.Value;
                }
                enumerator.Dispose();
            }
            // 百分比收益回收
            if (lo.ProFixRate != null && lo.ProFixRate.Count > 0)
            {
                var enumerator = lo.ProFixRate.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    PlayerBuffType key = enumerator.Current.Key;
                    m_ProfixRateValueStore[key] = m_ProfixRateValueStore[key] - enumerator.Current.Value;
                }
                enumerator.Dispose();
            }
            // The parser goes back to the pool only after its Lo has been used for the bonus
            // rollback.
            Singleton<PoolManager>.Instance.Recover(parser);
            DispatchEvent(PlayerBuffModelEventType.Remove, id);
        }
    }
    /// <summary>
    /// 获取指定的Buff数据对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PlayerBuffVo GetBuffVo(int id)
    {
        if (m_ParserStore.ContainsKey(id))
        {
            return m_ParserStore[id].Vo;
        }
        // Returns null when the id is not active.
        return null;
    }
    /// <summary>
    /// 获取buff说明
    /// </summary>
    public List<string> GetBuffDesc(PlayerBuffConfigLO lo)
    {
        // Returns a one-item list that holds the config description.
        List<string> descs = new List<string>();
        descs.Add(lo.Desc);
        return descs;
    }
    /// <summary>
    /// 获取当前存活的buff类型
    /// </summary>
    /// <returns></returns>
    public List<PlayerBuffVo> GetValidBuffs()
    {
        // Returns null, not an empty list, when no buff is active.
        if (m_ParserStore.Count > 0)
        {
            List<PlayerBuffVo> buffs = new List<PlayerBuffVo>();
            var enumerator = m_ParserStore.GetEnumerator();
            while (enumerator.MoveNext())
            {
                buffs.Add(enumerator.Current.Value.Vo);
            }
            enumerator.Dispose();
            return buffs;
        }
        return null;
    }

    /// <summary>
    /// 处理buff计时完成的业务方法
    /// </summary>
    /// <param name="target"></param>
    /// <param name="args"></param>
    private void BuffCompleteHandler(IEventListener<PlayerBuffModelEventType> target, object args)
    {
        // The event target is the expiring parser; its Id is read before RemoveBuff recovers it.
        PlayerBuffParser parser = target as PlayerBuffParser;
        RemoveBuff(parser.Id);
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public override void SaveCacheData()
    {
        // Persists m_ModelVo under this model's name.
        Singleton<UserCacheMananger>.Instance.SaveCache(this.ModelName, null, m_ModelVo);
    }
    /// <summary>
    /// 获取指定buff在的总收益
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetProFixValue(PlayerBuffType type)
    {
        // Returns 0 when no buff of this type has been added.
        if (m_ProfixValueStore.ContainsKey(type))
        {
            return m_ProfixValueStore[type];
        }
        return 0;
    }
    /// <summary>
    /// 获取指定buff的百分比收益
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetProFixRate(PlayerBuffType type)
    {
        if (m_ProfixRateValueStore.ContainsKey(type))
        {
            return m_ProfixRateValueStore[type];
        }
        return 0;
    }
    /// <summary>
    /// 清楚数据
    /// </summary>
    public override void ClearCacheData()
    {
        // Every active parser goes back to the pool before the store is emptied. The totals are
        // reset and the model object is dropped as well.
        if (m_ParserStore.Count > 0)
        {
            var enumerator = m_ParserStore.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Singleton<PoolManager>.Instance.Recover(enumerator.Current.Value);
            }
            enumerator.Dispose();
            m_ParserStore.Clear();
        }
        m_ProfixValueStore.Clear();
        m_ProfixRateValueStore.Clear();
        m_ModelVo = null;
        base.ClearCacheData();
    }
}
