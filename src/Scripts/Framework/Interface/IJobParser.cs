/// <summary>
/// Jobs are keyed by a long actor id, while SetJobTask takes an int id. Init binds one BuildProxy.
/// </summary>
public interface IJobParser : IPoolInstance
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(BuildProxy proxy);

    /// <summary>
    /// 是否拥有可用的任务
    /// </summary>
    bool HasAnyValidJob(long actorId);

    /// <summary>
    /// 更新任务状态
    /// </summary>
    void UpdateJobState();

    /// <summary>
    /// 处理任务
    /// </summary>
    void TakeJob(long actorId);

    /// <summary>
    /// 放弃任务
    /// </summary>
    void AbandonJob(long actorId);

    /// <summary>
    /// 执行任务任务
    /// </summary>
    void ExecuteJobTask(long actorId);

    /// <summary>
    /// 划分任务
    /// </summary>
    void SetJobTask(int id);

    /// <summary>
    /// 清除任务划分
    /// </summary>
    void ClearJobTask();
}
