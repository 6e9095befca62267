/// <summary>
/// Idles for four seconds, using a TimerHeap callback to Complete. Stop, BreakOff and Recover
/// cancel the pending timer. Complete only clears the id, because the timer that called it has
/// already fired.
/// </summary>
public class WaitBehaviourParser : BaseActorBehaviourParser
{
    private uint m_TimeId = 0;
    private const float WaitTime = 4f;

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
        m_TimeId = Singleton<TimerHeap>.Instance.CallLater(WaitTime, this.Complete);
    }

    private void ClearTimer()
    {
        // An id of zero means no timer is pending, so clearing twice or after completion does
        // nothing.
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    public override void Stop()
    {
        ClearTimer();
        base.Stop();
    }

    public override void BreakOff()
    {
        ClearTimer();
        base.BreakOff();
    }

    protected override void Complete()
    {
        m_TimeId = 0;
        base.Complete();
    }

    public override void Recover()
    {
        ClearTimer();
        base.Recover();
    }
}
