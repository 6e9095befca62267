/// <summary>
/// Runs a building's visitor job, which brings groups of visitors by bus from a town. The town
/// comes from the saved JobTask or, failing that, any unlocked town. UpdateJobState either creates
/// a new group and bus at a valid town entry once the cooldown is over, or, when a group for this
/// building exists but its bus is not on the map, rebuilds the bus and visitor actors from the
/// stored data. A VisitComplete event for this building's group sets a new cooldown from the town's
/// friendship and restarts the timer. HasAnyValidJob returns true for any actor.
/// </summary>
public class VisitorJobParser : BaseJobParser
{
    public override void Init(BuildProxy proxy)
    {
        base.Init(proxy);

        // SetJobTask also subscribes to VisitComplete and runs UpdateJobState, so the town is
        // settled before the cooldown is handled.
        if (Vo.JobTask > 0)
        {
            SetJobTask(Vo.JobTask);
        }
        else
        {
            var townVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetAnyUnlockTownVo();
            if (townVo != null)
            {
                SetJobTask(townVo.Id);
            }
        }

        UpdateCoolTime();
    }


    private void UpdateCoolTime()
    {
        // The old timer goes first, so a restart never leaves two timers running.
        ClearTimer();

        if (Vo.CooldownTime > 0)
        {
            m_CooldownTimeId = TimerHeap.Instance.CallLater(Vo.CooldownTime, CooldownCompleteHandler);
        }
        else
        {
            // With no cooldown left, the completion handler runs at once.
            CooldownCompleteHandler();
        }
    }


    private void VisitCompleteHandler(IEventListener<VisitorModelEventType> target, object args)
    {
        var vo = (VisitorGroupVo)args;
        // Groups are keyed by the building's own id, so events for other buildings' groups are
        // ignored.
        if (Vo.Id == vo.Id)
        {
            var townVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetTownVo(vo.FromTown);
            // The cooldown length is derived from the source town's friendship.
            Vo.CooldownTime = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorCoolTime(townVo.Friendship);

            UpdateCoolTime();
        }
    }


    public override void UpdateJobState()
    {
        var visitorGroupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(Vo.Id);

        if (visitorGroupVo == null)
        {
            // A new group starts only when a town is set and the cooldown is over.
            if (Vo.JobTask > 0 && Vo.CooldownTime <= 0)
            {
                var townLO = Visitor.TownConfigLO.Get(Vo.JobTask);
                // The bus spawns at a valid entry for the town's direction, near the building's
                // nearest exit. If that resolves to the building's own tile, an error is logged
                // and no group is created.
                var exitPos = MapManager.Instance.GetValidTownEntryIsoPosition(m_Proxy.GetNearExitIsoPosition(m_Proxy.Position), townLO.Direction);
                if (m_Proxy.IsoPosition.Equals(exitPos))
                {
                    Singleton<LogMgr>.Instance.LogError("找不到有效路径。");
                    return;
                }

                visitorGroupVo = Model<VisitorModel, VisitorModelEventType>.Instance.CreateVisitorGroupVo(Vo.Id, townLO.id);
                visitorGroupVo.Bus.Position = MapManager.Instance.GetWorldPosition(exitPos);
                var actor = PoolManager.Instance.Impl<VisitorBusActor>();
                actor.Init(visitorGroupVo.Bus);

                MapManager.Instance.AddActor(actor);
                actor.FreeActor();
            }
        }
        else
        {
            // An existing group whose bus is missing from the map is rebuilt, actor by actor, from
            // its stored vo data.
            if (MapManager.Instance.GetActor(visitorGroupVo.Bus.Id) == null)
            {
                var busActor = PoolManager.Instance.Impl<VisitorBusActor>();
                visitorGroupVo.Bus.IdeaType = IdeaStateType.VisitorBus;
                busActor.Init(visitorGroupVo.Bus);

                // A bus recorded inside a building is hidden and entered into that building before
                // it joins the map.
                if (visitorGroupVo.Bus.EntryBuildId > 0)
                {
                    var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(visitorGroupVo.Bus.EntryBuildId);

                    busActor.Visible = false;
                    build.Entry(busActor.Id);
                }

                MapManager.Instance.AddActor(busActor);
                busActor.FreeActor();

                for (var i = 0; i < visitorGroupVo.Visitors.Count; i++)
                {
                    var vo = visitorGroupVo.Visitors[i];
                    vo.IdeaType = IdeaStateType.Visitor;
                    // Visitors listed in the bus's EntryActors or LeaveActors are not recreated;
                    // each of the others is hidden and entered into its building if it has one.
                    if (visitorGroupVo.Bus.EntryActors.Contains(vo.Id) == false && visitorGroupVo.Bus.LeaveActors.Contains(vo.Id) == false)
                    {
                        var visitorActor = PoolManager.Instance.Impl<VisitorActor>();
                        visitorActor.Init(vo);

                        if (vo.EntryBuildId > 0)
                        {
                            var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(vo.EntryBuildId);

                            build.Entry(visitorActor.Id);
                            visitorActor.Visible = false;
                        }

                        MapManager.Instance.AddActor(visitorActor);
                        visitorActor.FreeActor();
                    }
                }
            }
        }
    }


    public override bool HasAnyValidJob(long actorId)
    {
        return true;
    }

    public override void ExecuteJobTask(long actorId)
    {

    }

    public override void ClearJobTask()
    {
        // Clearing the town stops new groups from being created; an existing group is left as it
        // is.
        Vo.JobTask = 0;
        UpdateJobState();
    }

    public override void SetJobTask(int id)
    {
        Vo.JobTask = id;
        Model<VisitorModel, VisitorModelEventType>.Instance.AddEventListener(VisitorModelEventType.VisitComplete, VisitCompleteHandler);
        m_Proxy.DispatchEvent(BuildUpdateType.HotelConnectionUpdate);

        UpdateJobState();
    }


    private void ClearTimer()
    {
        if (m_CooldownTimeId > 0)
        {
            TimerHeap.Instance.RemoveTimer(m_CooldownTimeId);
            m_CooldownTimeId = 0;
        }
    }

    protected override JobType GetJobType()
    {
        return JobType.Visitor;
    }

    public override void Recover()
    {
        ClearTimer();
        // Unsubscribing here pairs with the subscription made in SetJobTask.
        Model<VisitorModel, VisitorModelEventType>.Instance.RemoveEventListener(VisitorModelEventType.VisitComplete, VisitCompleteHandler);
        base.Recover();
    }
}
