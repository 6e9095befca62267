/*
 * Timed rest that reports ten seconds of progress through WorkProgress and then sets the actor's
 * energy to 100. Stop and BreakOff reset the progress without restoring energy.
 */
using UnityEngine;
public class TakeRestBehaviourParser : TimeProgressBehaviourParser
{
    /// <summary>
    /// This is the number of seconds passed to StartTime, so WorkProgress rises by 0.1 per second.
    /// </summary>
    private const float RestTime = 10f;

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
        StartTime(RestTime);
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
        m_Actor.Energy = 100;
        base.Complete();
    }
}
