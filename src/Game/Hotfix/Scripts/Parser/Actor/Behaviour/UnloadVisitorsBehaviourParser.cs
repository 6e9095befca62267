/*
 * Unloads a visitor bus. Execute adds friendship to the source town and logs a visit. Then, for
 * each visitor in the bus's group, it creates a hidden visitor actor at the bus position, enters
 * it into the group's building and removes it from the bus's entry list. Each visitor is released
 * by its own timer through DelayExitHome, which exits it from its Home building, frees it and
 * decrements m_VisitorAmount; the last release completes the behaviour. Recover cancels any timers
 * still pending.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卸载游客
/// </summary>
public class UnloadVisitorsBehaviourParser : BaseActorBehaviourParser
{
    /// <summary>
    /// Ids of the per-visitor timers, kept so that Recover can cancel them.
    /// </summary>
    private List<uint> m_Timers = new List<uint>();
    /// <summary>
    /// Number of visitors not yet released; DelayExitHome completes the behaviour when this reaches
    /// zero.
    /// </summary>
    private int m_VisitorAmount;
    private const float IntervalTime = 0.5f;

    public override bool IsValid()
    {
        if (m_Actor.ActorType == ActorType.VisitorBus)
        {
            return true;
        }

        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();
        m_Timers.Clear();
        VisitorBusActor actor = m_Actor as VisitorBusActor;
        if (actor != null)
        {
            VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(actor.BusVo.Hotel);
            Model<VisitorModel, VisitorModelEventType>.Instance.AddFriendship(groupVo.FromTown, Model<VisitorModel, VisitorModelEventType>.Instance.AddFriendshipPerVisit);
            Model<UserModel, UserModelEventType>.Instance.AddVisitLog();
            // The building is looked up by the group's Id, and each visitor is entered into it and
            // given its id as EntryBuildId.
            BuildProxy buildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(groupVo.Id);
            if (groupVo.Visitors.Count > 0)
            {
                int amount = groupVo.Visitors.Count;
                m_VisitorAmount = amount;
                for (int i = 0; i < amount; i++)
                {
                    VisitorVo vo = groupVo.Visitors[i];
                    vo.Position = m_Actor.Position;
                    vo.EntryBuildId = buildProxy.Id;
                    VisitorActor visitor = Model<VisitorModel, VisitorModelEventType>.Instance.CreateVisitor(vo);
                    visitor.Visible = false;
                    actor.BusVo.EntryActors.Remove(vo.Id);
                    buildProxy.Entry(visitor.Id);
                    // Timers fire at IntervalTime * (i + 1), so three visitors leave at 0.5, 1.0
                    // and 1.5 seconds.
                    uint timerId = Singleton<TimerHeap>.Instance.CallLater<VisitorActor>(IntervalTime * (i + 1), DelayExitHome, visitor);
                    m_Timers.Add(timerId);
                }
            }
            else
            {
                // An empty group has nobody to release, so the behaviour completes straight away.
                Complete();
            }
        }
        else
        {
            BreakOff();
        }
    }

    private void DelayExitHome(VisitorActor actor)
    {
        var buildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.Home);
        if (buildProxy != null)
        {
            buildProxy.Exit(actor.Id);
        }
         
        actor.EntryBuildId = 0;
        actor.FreeActor();
        m_VisitorAmount--;
        if (m_VisitorAmount <= 0)
        {
            Complete();
        }
    }

    protected override void Complete()
    {
        m_Timers.Clear();
        base.Complete();
    }

    public override void Recover()
    {
        if (m_Timers.Count > 0)
        {
            for (int i = 0; i < m_Timers.Count; i++)
            {
                Singleton<TimerHeap>.Instance.RemoveTimer(m_Timers[i]);
            }
            m_Timers.Clear();
        }
        base.Recover();
    }
}
