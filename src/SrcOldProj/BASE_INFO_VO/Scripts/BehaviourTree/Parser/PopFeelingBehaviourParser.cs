/*
 * Shows a feeling bubble over a risker who is not in battle or rescued, once the think cooldown
 * has passed. Execute calls UpdateThinkCd, asks the risker for a feeling and pops it with the
 * constants below. It then runs the base timer for the same duration, so the behaviour lasts as
 * long as the bubble.
 */
using UnityEngine;

public class PopFeelingBehaviourParser : TimeProgressBehaviourParser
{
    /// <summary>
    /// Seconds passed both to ThinkPop and to StartTime, tying the behaviour's length to the
    /// bubble's.
    /// </summary>
    private const float Duration = 2;
    /// <summary>
    /// Cooldown in seconds passed to ThinkPop.
    /// </summary>
    private const float Cd = 15;
    public override bool IsValid()
    {
        RiskerActor riskerActor = GetActor<RiskerActor>();
        if (riskerActor == null)
            return false;
        if (riskerActor.BattleIndex > 0)
            return false;
        if (riskerActor.IsRescued)
            return false;        
        // The risker stays blocked up to and including the ThinkTimeCd timestamp.
        if (Singleton<TimerHeap>.Instance.Timestamp <= riskerActor.ThinkTimeCd)
            return false;

        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();
        RiskerActor riskerActor = GetActor<RiskerActor>();
        if (riskerActor == null)
        {
            BreakOff();
            return;
        }
        // UpdateThinkCd runs before the battle and feeling checks, so it takes effect even when
        // the behaviour then breaks off.
        riskerActor.UpdateThinkCd();

        if (riskerActor.BattleIndex>0)
        {
            BreakOff();
            return;
        }
        ActorFeelingType feelingType = riskerActor.GetValidFeeling();
        if (feelingType == ActorFeelingType.None)
        {
            BreakOff();
            return;
        }

        riskerActor.ThinkPop(feelingType, Duration,Cd);

        StartTime(Duration);
    }

    /// <summary>
    /// Progress is not used here; completion comes from the base timer.
    /// </summary>
    protected override void ProgressHandler(float progress)
    {
      
    }




    public override void Stop()
    {
        base.Stop();
    }

    public override void BreakOff()
    {
        base.BreakOff();
    }

    protected override void Complete()
    {
        base.Complete();
    }
}
