/*
 * Plays a fall animation and schedules completion ten seconds later on the timer heap. Every way
 * out returns the actor to the idle animation, and each path except Complete cancels the pending
 * timer.
 */
using UnityEngine;

public class FaintBehaviourParser : BaseActorBehaviourParser {

    private uint m_TimeId;
    private const float WaitTime = 10f;//晕眩需要10秒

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
        
        m_Actor.PlayAction(ActionType.ToFallDown);
        m_TimeId=Singleton<TimerHeap>.Instance.CallLater(WaitTime, Complete);


    }

    private void ClearTimer()
    {
        // A zero id means no timer is pending, so a second call does nothing.
        if (m_TimeId>0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    public override void Stop()
    {
        ClearTimer();
        m_Actor.PlayAction(ActionType.Idle);
        base.Stop();
    }

    public override void BreakOff()
    {
        ClearTimer();
        m_Actor.PlayAction(ActionType.Idle);
        base.BreakOff();
    }

    protected override void Complete()
    {
        // The timer has just fired, so only the id is forgotten.
        m_TimeId = 0;
        m_Actor.PlayAction(ActionType.Idle);
        base.Complete();
    }

    public override void Recover()
    {
        ClearTimer();
        base.Recover();
    }
}
