/// <summary>
/// Runs a timed research step. Execute requires the stored building to exist with a JobTask above
/// 0, starts a timer for the research model's ResearchTime, and breaks off otherwise. Progress goes
/// into the actor's WorkProgress and is reset to 0 on stop, break-off and completion. On
/// completion, the building's job task is executed for this actor if the building still exists.
/// </summary>
public class ResearchBehaviourParser : TimeProgressBehaviourParser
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
        if (toBuild != null && toBuild.Vo.JobTask > 0)
        {
            // Unlike production, the duration comes only from the research model, and the actor's
            // ResearchSpeed is not applied.
            StartTime(Model<ResearchModel, ResearchModelEventType>.Instance.ResearchTime);
        }
        else
        {
            BreakOff();
        }
    }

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
            toBuild.ExecuteJobTask(m_Actor.Id);
        }

        base.Complete();
    }
}
