/// <summary>
/// Runs a building's production job from a configured recipe. UpdateJobState lists the building in
/// the Produce job cache while it has a recipe, no cooldown, no bound workers, spare capacity and
/// no current worker. HasAnyValidJob decides whether one actor may take the job. ExecuteJobTask,
/// for the actor held in m_NowWorker, trades the recipe's input items for its output and rewards,
/// then starts a cooldown timer. SetJobTask and ClearJobTask change the recipe and refresh the
/// cache at once.
/// </summary>
public class ProduceJobParser : BaseJobParser
{
    /// <summary>
    /// Recipe looked up from Vo.JobTask; null means no task, which blocks both caching and
    /// execution.
    /// </summary>
    private Actor.ProduceConfigLO m_ProduceTaskLo;

    public override void Init(BuildProxy proxy)
    {
        base.Init(proxy);


        // Restores the recipe and cache state from the saved task; a zero task skips both.
        if (Vo.JobTask > 0)
        {
            m_ProduceTaskLo = Actor.ProduceConfigLO.Get(Vo.JobTask);

            UpdateJobState();
        }


        // A saved cooldown resumes as a fresh timer of that length, unless a timer is already
        // pending.
        if (Vo.CooldownTime > 0 && m_CooldownTimeId <= 0)
        {
            m_CooldownTimeId = TimerHeap.Instance.CallLater(Vo.CooldownTime, CooldownCompleteHandler);
        }
    }

    public override bool HasAnyValidJob(long actorId)
    {
        if (m_NowWorker > 0)
        {
            return false;
        }

        if (Vo.CooldownTime > 0)
        {
            return false;
        }

        // An empty BindWorkers list lets any actor take the job; otherwise only listed actors
        // pass.
        if (Vo.BindWorkers.Count > 0 && Vo.BindWorkers.Contains(actorId) == false)
        {
            return false;
        }


        if (m_Proxy.HasValidCapacity() == false)
        {
            return false;
        }

        if (m_ProduceTaskLo == null)
        {
            return false;
        }

        // Only NeedItem is tested here, while ExecuteJobTask also requires NeedItemAmount above
        // zero before it consumes anything.
        if (m_ProduceTaskLo.NeedItem > 0)
        {
            if (Model<ItemModel, BaseModelEvent>.Instance.GetItemFromBuild(m_ProduceTaskLo.NeedItem, m_ProduceTaskLo.NeedItemAmount, m_Proxy.IsoPosition) == null)
            {
                return false;
            }
        }

        return true;
    }


    public override void UpdateJobState()
    {
        // Buildings with bound workers are never put in the cache, though HasAnyValidJob still
        // accepts their listed actors.
        if (Vo.CooldownTime <= 0 && m_ProduceTaskLo != null && Vo.BindWorkers.Count <= 0 && m_Proxy.HasValidCapacity() && m_NowWorker <= 0)
        {
            Model<JobModel, BaseModelEvent>.Instance.AddJobCache(JobType.Produce, m_Proxy);
        }
        else
        {
            Model<JobModel, BaseModelEvent>.Instance.RemoveJobCache(JobType.Produce, m_Proxy);
        }
    }

    public override void ExecuteJobTask(long actorId)
    {
        // Only the actor recorded as the current worker can finish the job.
        if (actorId != m_NowWorker)
        {
            return;
        }

        var isCanWork = false;
        var actor = MapManager.Instance.GetActor(m_NowWorker) as IActor;
        if (m_ProduceTaskLo != null && actor != null)
        {
            // The input is taken from the actor's package first; if the actor lacks it, nothing is
            // produced and no cooldown starts, but the worker slot is still freed below.
            if (m_ProduceTaskLo.NeedItem > 0 && m_ProduceTaskLo.NeedItemAmount > 0)
            {
                if (actor.HasItem(m_ProduceTaskLo.NeedItem, m_ProduceTaskLo.NeedItemAmount))
                {
                    actor.RemoveItemFromPackage(m_ProduceTaskLo.NeedItem, m_ProduceTaskLo.NeedItemAmount);

                    isCanWork = true;
                }
            }
            else
            {
                isCanWork = true;
            }


            if (isCanWork == true)
            {
                if (m_ProduceTaskLo.ProduceItem > 0 && m_ProduceTaskLo.ProduceAmount > 0)
                {
                    var vo = new ItemVo();
                    vo.Id = m_ProduceTaskLo.ProduceItem;
                    vo.Amount = m_ProduceTaskLo.ProduceAmount;

                    var itemVoData = new ItemVoData();
                    itemVoData.Vo = vo;

                    m_Proxy.PopReward(RewardType.ActorItem, vo.Amount, false);

                    m_Proxy.AddItemToStore(itemVoData);
                }

                if (m_ProduceTaskLo.Rewards != null && m_ProduceTaskLo.Rewards.Count > 0)
                {
                    var rewardList = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(m_ProduceTaskLo.Rewards, 1.0f);
                    if (rewardList != null)
                    {
                        // For research recipes the research amount is popped on the building
                        // before the whole list is written to the actor.
                        if (m_ProduceTaskLo.Type == ProduceType.Research)
                        {
                            var researchReward = rewardList.GetSimpleParser(RewardType.Research);
                            if (researchReward != null)
                            {
                                m_Proxy.PopReward(RewardType.Research, researchReward.Amount, false);
                            }
                        }

                        rewardList.WriteIn(actorId, false, true);
                    }
                }

                // The cooldown comes from the recipe; a zero value leaves the job available again
                // at once.
                Vo.CooldownTime = m_ProduceTaskLo.Cooldown;
                if (Vo.CooldownTime > 0 && m_CooldownTimeId <= 0)
                {
                    m_CooldownTimeId = TimerHeap.Instance.CallLater(Vo.CooldownTime, CooldownCompleteHandler);
                }
            }


            // If the recipe or the actor was missing, this reset is skipped and m_NowWorker keeps
            // its value.
            m_NowWorker = 0;
            UpdateJobState();
        }
    }


    private void ClearTimer()
    {
        // An id of zero means no timer is pending.
        if (m_CooldownTimeId > 0)
        {
            TimerHeap.Instance.RemoveTimer(m_CooldownTimeId);
            m_CooldownTimeId = 0;
        }
    }


    public override void SetJobTask(int id)
    {
        Vo.JobTask = id;
        m_ProduceTaskLo = Actor.ProduceConfigLO.Get(id);
        UpdateJobState();
    }


    public override void ClearJobTask()
    {
        m_ProduceTaskLo = null;
        Vo.JobTask = 0;
        UpdateJobState();
    }

    protected override JobType GetJobType()
    {
        return JobType.Produce;
    }

    public override void Recover()
    {
        // The pending timer is removed before the base class recovers, so no cooldown callback
        // reaches a recycled parser.
        ClearTimer();
        m_ProduceTaskLo = null;

        base.Recover();
    }
}
