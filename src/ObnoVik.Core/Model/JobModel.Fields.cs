/*
 * Holds JobModel's state: parser types per job type, pending build proxies per job type,
 * fallen-to-rescuer ids, and a reused scratch list for job picking.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 工作模块
/// </summary>
public partial class JobModel
{
    #region 字段
    // 解析器
    private Dictionary<JobType, Type> m_Parsers;

    private Dictionary<JobType, List<BuildProxy>> m_JobStore = new Dictionary<JobType,List<BuildProxy>>();
    private Dictionary<long, long> m_AidRelationDic = new Dictionary<long, long>();
    private List<BuildProxy> m_TempBuilds = new List<BuildProxy>();
    #endregion
}
