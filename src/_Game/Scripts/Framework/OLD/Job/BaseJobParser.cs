/// <summary>
/// 工作分配者
/// </summary>
public abstract class BaseJobParser : IJobParser, IPoolInstance
{
    /// <summary>
	/// 解析器
	/// </summary>
	#region 数据成员
    // 每个解析器拥有三个部分
    protected BuildProxy m_Proxy;
    /// <summary>
    /// Nonzero while a cooldown timer is registered in TimerHeap; CooldownCompleteHandler and
    /// Recover reset it to 0.
    /// </summary>
    protected uint m_CooldownTimeId;    // 冷却计时器
    /// <summary>
    /// Actor id of the current worker, 0 when nobody holds the job; TakeJob sets it, AbandonJob and
    /// Recover clear it.
    /// </summary>
    protected long m_NowWorker;         // 当前的工作者

    #endregion

    #region 属性
    /// <summary>
    /// Both properties read through m_Proxy, so they fail with a null reference before Init or
    /// after Recover.
    /// </summary>
    protected BuildVo Vo { get { return m_Proxy.Vo; } }
    protected Map.BuildConfigLO Lo { get { return m_Proxy.Lo; } }
    #endregion

    #region 必须实现的方法
    /// <summary>
    /// 检查是否含有有效工作，有效的定义为：
    /// 【满足资源需求】
    /// 【冷却好了】
    /// 【没有人正在此处工作】
    /// </summary>
    public abstract bool HasAnyValidJob(long actorId);

    /// <summary>
    /// 更新工作状态
    /// </summary>
    public abstract void UpdateJobState();

    /// <summary>
    /// 执行任务！
    /// </summary>
    /// <param name="actorId"></param>
    public abstract void ExecuteJobTask(long actorId);

    /// <summary>
    /// 设置任务
    /// id：贴图的Id
    /// </summary>
    public abstract void SetJobTask(int id);

    /// <summary>
    /// 清除任务
    /// </summary>
    public abstract void ClearJobTask();

    /// <summary>
    /// 此分配器涉及的任务类型
    /// </summary>
    protected abstract JobType GetJobType();
    #endregion

    /// <summary>
    /// 生命周期
    /// </summary>
    #region 生命周期
    public virtual void Init(BuildProxy proxy)
    {
        m_Proxy = proxy;
    }

    protected void CooldownCompleteHandler()
    {
        // Zeroes the timer id and the Vo cooldown before UpdateJobState, so the recomputed state
        // sees the cooldown as over.
        m_CooldownTimeId = 0;
        Vo.CooldownTime = 0;
        UpdateJobState();
    }

    /// <summary>
    /// 取走工作
    /// </summary>
    public virtual void TakeJob(long actorId)
    {
        // 取走工作后，则必须删除
        var actor = Singleton<MapManager>.Instance.GetActor(actorId);
        Singleton<LogMgr>.Instance.Log("【" + actor.Name, "】从" + Lo.Name + "取走了工作。");
        var jobModel = Model<JobModel, BaseModelEvent>.Instance;
        // Drops this proxy from JobModel's cache under this parser's JobType, then records the
        // taker as the current worker.
        jobModel.RemoveJobCache(GetJobType(), m_Proxy);
        m_NowWorker = actorId;
    }

    /// <summary>
    /// 丢弃工作
    /// </summary>
    public void AbandonJob(long actorId)
    {
        // 丢弃此工作
        // 1、检查是否为自己的工作，请注意：此方法会被任何人调用！
        if (actorId == m_NowWorker)
        {
            // Only the current worker's call releases the job; calls with any other actor id do
            // nothing.
            var actor = Singleton<MapManager>.Instance.GetActor(actorId);
            Singleton<LogMgr>.Instance.Log("【" + actor.Name, "】从" + Lo.Name + "返还了工作。");
            m_NowWorker = 0;
            // After the worker is cleared, UpdateJobState lets the subclass recompute the job's
            // availability.
            UpdateJobState();
        }
    }
    public void Impl() { }


    /// <summary>
    /// Returns the instance to an empty state: removes any pending cooldown timer, detaches the
    /// proxy and clears the worker.
    /// </summary>
    public virtual void Recover()
    {
        // 2、如果在冷却中，需要重置冷却计时器
        if (m_CooldownTimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_CooldownTimeId);
            m_CooldownTimeId = 0;
        }
        m_Proxy = null;
        m_NowWorker = 0;
    }
    #endregion
}
