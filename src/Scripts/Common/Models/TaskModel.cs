/*
 * Tracks configured tasks through three stages: candidates waiting to be drawn, drawn tasks whose
 * completion condition has not held yet, and finished task ids, which are the only part that is
 * persisted. Initialization loads the finished list from the user cache, copies the configured
 * tasks into the candidate list, runs a first UpdateTaskInfo pass, and then subscribes
 * UpdateTaskProgressHandler to events from other models. Every condition is a string evaluated by
 * the expression manager. A task is drawn only when it has no parent (or its parent is finished)
 * and its draw condition holds. Finishing a task writes its rewards, which can unlock further
 * tasks, so each completion triggers another scan of the candidates.
 */
using System.Collections.Generic;
using System.Linq;

public class TaskModel : Model<TaskModel, TaskModelEvent>
{
    /// <summary>
    /// Persisted state; its Finished list of completed task ids is all that SaveCacheData writes.
    /// </summary>
    private TaskhModelVo m_ModelVo;
    /// <summary>
    /// Drawn tasks whose completion condition has not held yet; all of them are re-checked whenever
    /// a subscribed model event fires.
    /// </summary>
    private List<TaskVoData> m_ProgressStore = new List<TaskVoData>();
    /// <summary>
    /// Configured tasks not yet drawn or finished; entries leave as they move to progress or
    /// finished, so the list only shrinks during a session.
    /// </summary>
    private List<Task.TaskConfigLO> m_CheckTaskStore;

    public override string ModelName => "TaskModel";

    public override void InitModelCacheData()
    {
        // A missing cache entry, as in a new game, yields default, so a fresh vo with an empty
        // Finished list is created instead.
        m_ModelVo = UserCacheMananger.Instance.GetCacheStore<TaskhModelVo>(ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new TaskhModelVo();
            m_ModelVo.Finished = new List<int>();
        }

        // Filled only when null, that is after construction or after ClearCacheData; ToList builds
        // a separate list, so the RemoveAt calls below never touch the configuration dictionary.
        if (m_CheckTaskStore == null)
        {
            m_CheckTaskStore = Task.TaskConfigLO.Dictionary.Values.ToList();
        }

        // The first pass drops tasks that are already finished and draws those whose conditions
        // already hold, so the progress list is filled before any event arrives.
        UpdateTaskInfo();

        InitEventListeners();
    }

    void InitEventListeners()
    {
        // Each of these events can change a value that some completion condition reads; all of
        // them go to the one handler, which re-checks every in-progress task.
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ResidentAmountUpdate, UpdateTaskProgressHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.AnyResidentUpdateHome, UpdateTaskProgressHandler);

        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.AmountUpdate, UpdateTaskProgressHandler);
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.BuildUnlockUpdate, UpdateTaskProgressHandler);

        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.AddEventListener(WildEnemyModelEvent.Update, UpdateTaskProgressHandler);
        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.AddEventListener(WildEnemyModelEvent.KillWaveUpdate, UpdateTaskProgressHandler);

        Model<ExploreModel, ExploreModelEventType>.Instance.AddEventListener(ExploreModelEventType.Complete, UpdateTaskProgressHandler);
        Model<ResearchModel, ResearchModelEventType>.Instance.AddEventListener(ResearchModelEventType.Complete, UpdateTaskProgressHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.ExploreComplete, UpdateTaskProgressHandler);
    }

    void RemoveEventListeners()
    {
        // Called from ClearCacheData so that the handler stops reacting to other models once the
        // task state has been reset.
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ResidentAmountUpdate, UpdateTaskProgressHandler);
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.AnyResidentUpdateHome, UpdateTaskProgressHandler);

        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.AmountUpdate, UpdateTaskProgressHandler);
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.BuildUnlockUpdate, UpdateTaskProgressHandler);

        Model<WildEnemyModel, WildEnemyModelEvent>.Instance.RemoveEventListener(WildEnemyModelEvent.Update, UpdateTaskProgressHandler);

        Model<ExploreModel, ExploreModelEventType>.Instance.RemoveEventListener(ExploreModelEventType.Complete, UpdateTaskProgressHandler);
        Model<ResearchModel, ResearchModelEventType>.Instance.RemoveEventListener(ResearchModelEventType.Complete, UpdateTaskProgressHandler);
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.ExploreComplete, UpdateTaskProgressHandler);
    }

    /// <summary>
    /// hasNewTask is passed on to recursive calls, so a draw made in an earlier pass still raises
    /// TaskDraw from the last pass.
    /// </summary>
    void UpdateTaskInfo(bool hasNewTask = false)
    {
        if (m_CheckTaskStore.Count > 0)
        {
            var isCompeteOne = false;
            // Iterates backwards so that RemoveAt(i) only shifts entries that have already been
            // visited.
            for (int i = m_CheckTaskStore.Count - 1; i >= 0; i--)
            {
                var task = m_CheckTaskStore[i];

                // Tasks restored as finished from the cache are dropped without evaluating their
                // conditions.
                if (IsFinished(task.id))
                {
                    m_CheckTaskStore.RemoveAt(i);
                    continue;
                }

                // A task that is already drawn now belongs to the progress list.
                if (IsInProgress(task.id))
                {
                    m_CheckTaskStore.RemoveAt(i);
                    continue;
                }

                // A parent of zero or less means no prerequisite; otherwise the parent id must be
                // in Finished.
                if (task.Parent <= 0 || IsFinished(task.Parent))
                {
                    // An empty condition counts as met. A task that fails here stays a candidate
                    // and is retried on a later pass, and later passes run only after some task
                    // completes.
                    if (CheckCondition(task.DrawCondition))
                    {
                        // A task whose completion condition already holds when it is drawn
                        // finishes at once and never enters the progress list.
                        if (CheckCondition(task.CompleteCondition))
                        {
                            WriteTaskRewards(task);
                            m_ModelVo.Finished.Add(task.id);
                            m_CheckTaskStore.RemoveAt(i);

                            isCompeteOne = true;
                        }
                        else
                        {
                            // The config is kept with the id so that the handler and the progress
                            // getters can read CompleteCondition without a lookup.
                            TaskVoData taskInprogress = new TaskVoData();
                            taskInprogress.Id = task.id;
                            taskInprogress.Lo = task;
                            m_ProgressStore.Add(taskInprogress);

                            hasNewTask = true;
                        }
                    }
                }
            }

            // Recursion stops at the first pass that finishes nothing. Example: pass 1 finishes
            // one task and draws another, and pass 2 finishes none; pass 2 dispatches TaskDraw and
            // Update, then pass 1 dispatches Update again.
            if (isCompeteOne) // 满足了就再检测一次看看加了奖励有没有可以继续完成的了
            {
                UpdateTaskInfo(hasNewTask);
                DispatchEvent(TaskModelEvent.Update);
            }
            else
            {
                if (hasNewTask)
                {
                    DispatchEvent(TaskModelEvent.TaskDraw);
                    DispatchEvent(TaskModelEvent.Update);
                }
            }
        }
    }

    /// <summary>
    /// Matches the event-listener signature; target and args are ignored.
    /// </summary>
    void UpdateTaskProgressHandler(object target, object args = null)
    {
        if (m_ProgressStore.Count > 0)
        {
            var hasCompleteOne = false;
            // Backwards for the same reason as in UpdateTaskInfo: entries are removed while
            // iterating.
            for (int i = m_ProgressStore.Count - 1; i >= 0; i--)
            {
                var item = m_ProgressStore[i];
                if (CheckCondition(item.Lo.CompleteCondition))
                {
                    hasCompleteOne = true;
                    WriteTaskRewards(item.Lo);
                    m_ProgressStore.RemoveAt(i);

                    // Keeps Finished free of duplicate ids.
                    if (!m_ModelVo.Finished.Contains(item.Id))
                    {
                        m_ModelVo.Finished.Add(item.Id);
                    }
                }
            }

            if (hasCompleteOne)
            {
                // A completion can satisfy a child's parent requirement, or a draw condition that
                // depends on the rewards just written, so the candidates are scanned again; that
                // scan can dispatch its own events before TaskComplete.
                UpdateTaskInfo();

                DispatchEvent(TaskModelEvent.TaskComplete);
                DispatchEvent(TaskModelEvent.Update);
            }
        }
    }

    /// <summary>
    /// A null or empty condition counts as satisfied. Otherwise the evaluation result is cast to
    /// bool, so an expression that does not yield a boxed bool makes the cast throw.
    /// </summary>
    bool CheckCondition(string condition)
    {
        if (string.IsNullOrEmpty(condition))
        {
            return true;
        }

        return (bool)Singleton<ExpressionManager>.Instance.Run(condition);
    }

    /// <summary>
    /// Shows a popup with the task name in green and the reward descriptions joined by commas, then
    /// applies the rewards with WriteIn. Nothing happens when the task has no rewards or no reward
    /// list could be built.
    /// </summary>
    void WriteTaskRewards(Task.TaskConfigLO lo)
    {
        if (lo.Rewards != null && lo.Rewards.Count > 0)
        {
            var rewardList = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(lo.Rewards);
            if (rewardList != null)
            {
                Singleton<PopMgr>.Instance.Show("达成目标" + ColorUtils.SetTextColor("[" + lo.Name + "]", QualityUtils.GetColor(QualityType.Green)) + "\n获得：" + rewardList.GetDesc(","));
                rewardList.WriteIn();
            }
        }
    }

    #region Interface

    /// <summary>
    /// Returns the oldest remaining drawn task, because draws are appended and removals keep the
    /// order; returns null when there is none.
    /// </summary>
    public TaskVoData GetAnyProgressTask()
    {
        if (m_ProgressStore.Count > 0)
        {
            return m_ProgressStore[0];
        }

        return null;
    }

    public bool HasAnyProgressTask()
    {
        return m_ProgressStore.Count > 0;
    }

    public bool IsFinished(int id)
    {
        return m_ModelVo.Finished.Contains(id);
    }

    /// <summary>
    /// Linear scan by id over the drawn tasks.
    /// </summary>
    public bool IsInProgress(int id)
    {
        if (m_ProgressStore.Count > 0)
        {
            var max = m_ProgressStore.Count;
            for (int i = 0; i < max; i++)
            {
                if (id == m_ProgressStore[i].Id)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region Cache

    /// <summary>
    /// Only finished ids are saved; candidates and in-progress tasks are rebuilt by
    /// InitModelCacheData.
    /// </summary>
    public override void SaveCacheData()
    {
        UserCacheMananger.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// Listeners are removed first. The candidate list is set to null so that the next
    /// InitModelCacheData rebuilds it from configuration.
    /// </summary>
    public override void ClearCacheData()
    {
        RemoveEventListeners();

        m_ModelVo = null;
        m_ProgressStore.Clear();
        m_CheckTaskStore = null;

        base.ClearCacheData();
    }
    #endregion
}

public class TaskhModelVo
{
    public List<int> Finished;
}


/// <summary>
/// Pairs a drawn task id with its config and derives numeric progress from its completion
/// condition.
/// </summary>
public class TaskVoData
{
    public int Id;
    public Task.TaskConfigLO Lo;

    /// <summary>
    /// 完成条件"数值>=目标"中的目标，条件不是这种形式时为0
    /// </summary>
    public int ProgressTotal
    {
        get
        {
            // Example: for "X>=10", index is 1 and the text after ">=" parses to 10. A condition
            // without ">=", or one that starts with it (index 0), yields 0, and a right side that
            // is not an integer makes int.Parse throw.
            int index = Lo.CompleteCondition.IndexOf(">=");
            return index > 0 ? int.Parse(Lo.CompleteCondition.Substring(index + 2)) : 0;
        }
    }

    /// <summary>
    /// 完成条件"数值>=目标"中数值的当前值
    /// </summary>
    public int Progress
    {
        get
        {
            // The left side is evaluated as its own expression and converted to int, so "X>=10"
            // returns the current X; every read runs the evaluation again.
            int index = Lo.CompleteCondition.IndexOf(">=");
            return index > 0 ? System.Convert.ToInt32(Singleton<ExpressionManager>.Instance.Run(Lo.CompleteCondition.Substring(0, index))) : 0;
        }
    }
}
