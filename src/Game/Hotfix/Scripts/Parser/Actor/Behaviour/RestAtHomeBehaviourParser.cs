/*
 * Rest-at-home timed behaviour for a resident with a home. It runs a five-second timer through
 * TimeProgressBehaviourParser and mirrors the progress into WorkProgress. When the timer finishes
 * it restores full HP and sets energy to 100.
 */
using UnityEngine;

public class RestAtHomeBehaviourParser: TimeProgressBehaviourParser
{
    public override bool IsValid()
    {
        var actor = GetActor<ResidentActor>();
        // A home id above zero counts as assigned, so an actor with zero or a negative id is
        // rejected.
        if (actor.Home > 0)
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
        m_Actor.DisplyObject.transform.localScale = Vector3.one;
        m_Actor.WorkProgress = 0f;
        StartTime(5f);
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
        m_Actor.WorkProgress = 0f;
        m_Actor.FixHp(m_Actor.ProVo.HpMax);
        m_Actor.Energy = 100;
        base.Complete();
    }
}
