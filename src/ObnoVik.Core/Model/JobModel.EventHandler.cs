/*
 * Tracks fallen actors and who is rescuing them in m_AidRelationDic. The dictionary maps each
 * fallen actor's id to its rescuer's id, and 0 means nobody has claimed it yet. AddFallDown
 * registers a fall, first releasing any rescue the faller itself held, and then alerts the actors
 * listed by RiskerModel. TakeAidJob lets a rescuer claim an unclaimed entry, AbandonAidJob resets
 * a claim to 0, and RemoveFallDown drops the entry. The other methods only read the same
 * dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 工作模块
/// </summary>
public partial class JobModel
{
    #region 方法

    #region 倒地事件

    /// <summary>
    /// 添加倒地事件
    /// </summary>
    public void AddFallDown(long id)
    {
        // Runs before registration so that, if the faller was itself rescuing someone, that
        // victim's entry returns to 0 and another rescuer can claim it.
        AbandonAidJob(id);
        if (!m_AidRelationDic.ContainsKey(id))
        {
            // A repeated call for an already registered id does nothing past this check, so actors
            // are alerted only once per fall.
            m_AidRelationDic.Add(id, 0L);
            //--取消身上背着的人。
            ResidentActor carry = Singleton<MapManager>.Instance.GetActor<ResidentActor>(id);
            if (carry != null)
            {
                carry.StopCarryActor(true);
            }

            //--通知冒险者前往救助
            List<long> list = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();

            if (list != null && list.Count > 0)
            {
                for (int i = 0, iLen = list.Count; i < iLen; i++)
                {
                    IActor actor = Singleton<MapManager>.Instance.GetActor(list[i]);
                    if (actor != null)
                    {
                        // Every id from RiskerModel that still has an actor on the map receives
                        // the FallDown event; ids without an actor are skipped.
                        actor.DispatchEvent(ActorProType.FallDown, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 移除倒地事件
    /// </summary>
    public void RemoveFallDown(long id)
    {
        // 移除
        if (m_AidRelationDic.ContainsKey(id))
        {
            // The rescuer's id goes away with the entry, so IsAiding for that rescuer becomes
            // false.
            m_AidRelationDic.Remove(id);
        }
    }

    /// <summary>
    /// 是否已正在救援倒地冒险者
    /// </summary>
    public bool IsAiding(long id)
    {
        // Scans values, not keys: true when id is recorded as the rescuer of any fallen actor.
        Dictionary<long, long>.Enumerator it = m_AidRelationDic.GetEnumerator();

        while (it.MoveNext())
        {
            KeyValuePair<long, long> item = it.Current;
            if (item.Value == id)
            {
                it.Dispose();
                return true;
            }
        }

        it.Dispose();
        return false;
    }

    /// <summary>
    /// 是否已被救
    /// </summary>
    public bool IsAided(long id)
    {
        return m_AidRelationDic.ContainsKey(id) && m_AidRelationDic[id] > 0L;
    }

    /// <summary>
    /// 是否有救助工作
    /// </summary>
    public bool HasAidJob()
    {
        Dictionary<long, long>.Enumerator it = m_AidRelationDic.GetEnumerator();

        while (it.MoveNext())
        {
            KeyValuePair<long, long> item = it.Current;
            // A value of 0 or below marks a fallen actor that no rescuer has claimed yet.
            if (item.Value <= 0L)
            {
                it.Dispose();
                return true;
            }
        }

        it.Dispose();
        return false;
    }

    /// <summary>
    /// 是否需要援助
    /// </summary>
    public bool IsNeedAid(long id)
    {
        if (m_AidRelationDic.ContainsKey(id))
        {
            IActor model = Singleton<MapManager>.Instance.GetActor(id);
            // Being registered is not enough: the actor must still be on the map and its Vo must
            // report IsDead.
            if (model != null && model.Vo.IsDead)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 领取救助工作
    /// </summary>
    public long TakeAidJob(long id)
    {
        long aid = 0L;
        Dictionary<long, long>.Enumerator it = m_AidRelationDic.GetEnumerator();

        while (it.MoveNext())
        {
            KeyValuePair<long, long> item = it.Current;
            // Only the first unclaimed entry in dictionary enumeration order is considered; if no
            // path reaches it, 0 is returned even when another unclaimed actor could be reached.
            if (item.Value <= 0L)
            {
                aid = item.Key;
                break;
            }
        }

        it.Dispose();

        // aid stays 0 when every entry is claimed, so a 0 result means there is no job for the
        // caller.
        if (aid > 0L)
        {
            IActor a = Singleton<MapManager>.Instance.GetActor(id);
            IActor b = Singleton<MapManager>.Instance.GetActor(aid);

            if (Singleton<MapManager>.Instance.FindPath(a.Position, b.Position, true, true) != null)
            {
                // Writing the rescuer id as the value stops HasAidJob and GetFallDownActors from
                // listing this actor.
                m_AidRelationDic[aid] = id;
                return aid;
            }
        }

        return 0L;
    }

    /// <summary>
    /// 获取倒地的角色
    /// </summary>
    public List<long> GetFallDownActors()
    {
        // Returns null rather than an empty list when every fallen actor already has a rescuer.
        List<long> list = null;
        Dictionary<long, long>.Enumerator it = m_AidRelationDic.GetEnumerator();

        while (it.MoveNext())
        {
            KeyValuePair<long, long> value = it.Current;
            if (value.Value <= 0L)
            {
                if (list == null)
                {
                    list = new List<long>();
                }
                list.Add(value.Key);
            }
        }

        it.Dispose();
        return list;
    }

    /// <summary>
    /// 终止救助工作
    /// </summary>
    public void AbandonAidJob(long id)
    {
        // key stays 0 when id rescues nobody, and the ContainsKey test below then normally fails,
        // leaving the dictionary unchanged.
        long key = 0L;
        Dictionary<long, long>.Enumerator it = m_AidRelationDic.GetEnumerator();

        while (it.MoveNext())
        {
            KeyValuePair<long, long> item = it.Current;
            if (item.Value == id)
            {
                key = item.Key;
                break;
            }
        }

        it.Dispose();

        // 移除
        if (m_AidRelationDic.ContainsKey(key))
        {
            IActor carry = Singleton<MapManager>.Instance.GetActor(id);
            Singleton<LogMgr>.Instance.LogWarning(string.Format("【{0}{1}】因倒地放弃救援工作。", carry.Name, carry.Id));
            // Resetting to 0 instead of removing keeps the victim registered as fallen and makes
            // it claimable again.
            m_AidRelationDic[key] = 0L;
        }
    }
    #endregion
    #endregion
}
