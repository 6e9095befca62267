/*
 * Runs a timed production step at the actor's workshop and applies the building's job task when
 * the timer completes. Execute accepts only if the building still has the recipe recorded during
 * work setup and has capacity. The duration is the recipe time divided by 1 plus the actor's
 * research or work speed, depending on the recipe type. Progress is copied into WorkProgress and
 * reset to 0 at the start of Execute and on every exit.
 */
using UnityEngine;

public class ProduceBehaviourParser : TimeProgressBehaviourParser
{
    public override bool IsValid()
    {
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        m_Actor.WorkProgress = 0.0f;

        BuildProxy toBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        // JobTask must still equal ProduceId, so a building whose task has changed since setup is
        // not produced for.
        if (toBuild != null && toBuild.Vo.JobTask == m_Vo.ProduceId && toBuild.HasValidCapacity())
        {
            float time = 0;
            Actor.ProduceConfigLO produceConfigLO = Actor.ProduceConfigLO.Get(toBuild.Vo.JobTask);
            if (produceConfigLO.Type == ProduceType.Research)
            {
                // For example, a Time of 10 with a speed of 0.25 gives 10 / 1.25 = 8 seconds, and
                // a speed of 0 keeps the base time.
                time = produceConfigLO.Time / (1f + m_Actor.ResearchSpeed);
            }
            else
            {
                time = produceConfigLO.Time / (1f + m_Actor.WorkSpeed);
            }

            StartTime(time);
        }
        else
        {
            BreakOff();
        }
    }

    /// <summary>
    /// Receives the timer's progress value, which is written straight to the actor's WorkProgress.
    /// </summary>
    protected override void ProgressHandler(float progress)
    {
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_Actor.WorkProgress = 0.0f;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.WorkProgress = 0.0f;
        base.BreakOff();
    }

    protected override void Complete()
    {
        m_Actor.WorkProgress = 0.0f;

        BuildProxy toBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        if (toBuild != null)
        {
            // When the building no longer exists, no job task is run, but the behaviour still
            // completes.
            toBuild.ExecuteJobTask(m_Actor.Id);
        }
        base.Complete();
    }
}
