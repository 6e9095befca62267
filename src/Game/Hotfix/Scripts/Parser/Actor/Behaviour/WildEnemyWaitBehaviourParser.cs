/*
 * Idles a wild enemy for a random 5 to 10 seconds, drawn once per Execute, then completes from the
 * TimerHeap callback. Stop, BreakOff and Recover cancel the pending timer. Complete only clears
 * the id, because the timer has already fired.
 */
using UnityEngine;

/// <summary>
/// 野怪等待
/// </summary>
public class WildEnemyWaitBehaviourParser : BaseBehaviourParser
{
    private const float DelayTimeMin = 5f;
    private const float DelayTimeMax = 10f;
    private uint m_TimeId = 0;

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
        m_TimeId = Singleton<TimerHeap>.Instance.CallLater(RandomUtils.GetRandom(DelayTimeMin, DelayTimeMax), Complete);
    }

    private void ClearDelayTimer()
    {
        // Zero means no timer is pending, so clearing twice is harmless.
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    public override void Stop()
    {
        ClearDelayTimer();
        base.Stop();
    }

    public override void BreakOff()
    {
        ClearDelayTimer();
        base.BreakOff();
    }

    protected override void Complete()
    {
        m_TimeId = 0;
        base.Complete();
    }

    public override void Recover()
    {
        ClearDelayTimer();
        base.Recover();
    }
}
