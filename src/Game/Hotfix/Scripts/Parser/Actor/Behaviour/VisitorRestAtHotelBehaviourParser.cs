/*
 * Three-second hotel rest for a visitor: Execute enters the visitor into its home building and
 * starts the timer. Complete records the visitor in its group's CompleteVisitors list. Once that
 * list covers the whole group, Complete sends VisitorReadyToLeave to every visitor in it.
 */
using UnityEngine;

public class VisitorRestAtHotelBehaviourParser : TimeProgressBehaviourParser
{
    public override bool IsValid()
    {
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();
        m_Actor.WorkProgress = 0f;
        Model<BuildModel, BuildModelEventType>.Instance.GetBuild((m_Actor as VisitorActor).Home).Entry(m_Actor.Id);
        StartTime(3f);
    }

    protected override void ProgressHandler(float progress)
    {
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_Actor.WorkProgress = 0f;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.WorkProgress = 0f;
        base.BreakOff();
    }

    protected override void Complete()
    {
        // Progress is left at 1 on completion, while Stop and BreakOff reset it to 0.
        m_Actor.WorkProgress = 1f;
        VisitorActor actor = m_Actor as VisitorActor;
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(actor.VisitorVo.Hotel);
        if (!groupVo.CompleteVisitors.Contains(actor.Id))
        {
            groupVo.CompleteVisitors.Add(actor.Id);
        }

        // In a group of three, the third visitor to finish triggers the event for all three; the
        // Contains check above stops a repeat from being counted twice.
        if (groupVo.CompleteVisitors.Count >= groupVo.Visitors.Count)
        {
            int amount = groupVo.CompleteVisitors.Count;
            for (int i = 0; i < amount; i++)
            {
                var visitor = Singleton<MapManager>.Instance.GetActor(groupVo.CompleteVisitors[i]);
                visitor.DispatchEvent(ActorProType.VisitorReadyToLeave, null);
            }
        }
        base.Complete();
    }
}
