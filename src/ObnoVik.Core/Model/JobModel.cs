/*
 * Keeps, per job type, the build proxies that have work pending and picks the nearest suitable one
 * for an actor. It also maps job types to parser types, which are fetched through PoolManager.
 * InitModelCacheData must run before GetParser, because the parser map is created there. Adding a
 * new proxy triggers an AI refresh on the map. ClearCacheData empties the job store and the rescue
 * relations but keeps the parser map.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 工作模块
/// </summary>
public partial class JobModel : Model<JobModel, BaseModelEvent>
{
    #region 方法

    #region 构造
    #region IModel
    /// <summary>
    /// 默认模的名称
    /// </summary>
    public override string ModelName { get { return "JobModel"; } }
    #endregion

    #region 初始化模块数据
    /// <summary>
    /// 初始化模块数据
    /// </summary>
    public override void InitModelCacheData()
    {
        // 初始化解析器
        if (m_Parsers == null)
        {
            // Built only once; later calls keep the existing map.
            m_Parsers = new Dictionary<JobType, Type>();
            //--生产解析器
            m_Parsers.Add(JobType.Produce, typeof(ProduceJobParser));
            //--访问解析器
            m_Parsers.Add(JobType.Visitor, typeof(VisitorJobParser));
        }
    }
    #endregion
    #endregion

    #region 工作缓存

    /// <summary>
    /// 获取工作解析器
    /// </summary>
    public IJobParser GetParser(JobType type)
    {
        if (m_Parsers.ContainsKey(type))
        {
            Type t = m_Parsers[type];
            // Returns null for an unregistered type, or when the pooled object is not an
            // IJobParser.
            return Singleton<PoolManager>.Instance.Impl(t) as IJobParser;
        }
        return null;
    }

    /// <summary>
    /// 缓存制作项目
    /// </summary>
    public void AddJobCache(JobType type, BuildProxy proxy)
    {
        if (!m_JobStore.ContainsKey(type))
        {
            m_JobStore.Add(type, new List<BuildProxy>());
        }

        List<BuildProxy> list = m_JobStore[type];
        if (!list.Contains(proxy))
        {
            list.Add(proxy);
            // The AI refresh happens only when the proxy was not already cached, so duplicate adds
            // change nothing.
            Singleton<MapManager>.Instance.UpdateActorAi();
        }
    }

    /// <summary>
    /// 移除制作项目
    /// </summary>
    public void RemoveJobCache(JobType type, BuildProxy proxy)
    {
        if (m_JobStore.ContainsKey(type))
        {
            List<BuildProxy> list = m_JobStore[type];
            if (list.Contains(proxy))
            {
                // The per-type list stays in the store even when it becomes empty, which is why
                // HasAnyJob also checks Count.
                list.Remove(proxy);
            }
        }
    }

    /// <summary>
    /// 有工作需要
    /// </summary>
    public bool HasAnyJob(JobType type)
    {
        return m_JobStore.ContainsKey(type) && m_JobStore[type].Count > 0;
    }

    /// <summary>
    /// 获得一项可用的工作
    /// </summary>
    public BuildProxy GetValidJobFrom(JobType type, IActor actor)
    {
        if (m_JobStore.ContainsKey(type))
        {
            List<BuildProxy> list = m_JobStore[type];
            if (list.Count > 0)
            {
                // m_TempBuilds is a scratch list shared by every call and cleared at its start, so
                // its contents hold only until the next call.
                m_TempBuilds.Clear();
                for (int i = 0, iLen = list.Count; i < iLen; i++)
                {
                    BuildProxy proxy = list[i];
                    if (proxy.HasAnyValidJob(actor.Id) && actor.IsValidWorkRect(proxy))
                    {
                        // Straight-line distance between iso positions, written onto the shared
                        // BuildProxy itself rather than kept locally.
                        float dist = VectorUtils.Distance(proxy.IsoPosition, actor.IsoPosition);
                        proxy.PathDistance = dist;
                        m_TempBuilds.Add(proxy);
                    }
                }

                if (m_TempBuilds.Count > 0)
                {
                    // Sorted with BuildProxy's own default comparison; the first element after
                    // sorting is the one returned.
                    m_TempBuilds.Sort();
                    return m_TempBuilds[0];
                }
            }
        }
        return null;
    }
    #endregion

    #region 清理
    /// <summary>
    /// 当前模块内临时缓存数据存储到服务端，单机模式为：更新到对应文件
    /// </summary>
    public override void SaveCacheData()
    {
    }

    /// <summary>
    /// 清理当前模块的临时缓存数据
    /// </summary>
    public override void ClearCacheData()
    {
        m_JobStore.Clear();
        m_AidRelationDic.Clear();
        base.ClearCacheData();
    }
    #endregion
    #endregion
}
