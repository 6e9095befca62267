/*
 * Picks a research building for a risker, and Execute takes one of its jobs. Assigned works are
 * tried first, and the first research building in AssignWorks with a free job decides the result.
 * Only when none qualifies is the job model asked for any valid research job. IsResearchValid both
 * tests a building and, on its first success, records it in m_Vo, which is the destination Execute
 * later reads.
 */
using UnityEngine;

public class InitResearchJobInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        RiskerActor riskerActor = this.GetActor<RiskerActor>();
        if (riskerActor.AssignWorks.Count > 0)
        {
            for (int index = 0, count = riskerActor.AssignWorks.Count; index < count; index++)
            {
                BuildProxy workProxy = riskerActor.AssignWorks[index];
                if (workProxy.Lo.Type == BuildType.Research && workProxy.HasAnyValidJob(riskerActor.Id))
                {
                    // Returns on the first assigned research building with a free job; the job
                    // model below is consulted only when none of the assigned works qualifies.
                    return this.IsResearchValid(workProxy);
                }
            }
        }

        BuildProxy proxy = Model<JobModel, BaseModelEvent>.Instance.GetValidJobFrom(JobType.Research, m_Actor as RiskerActor);
        return proxy != null && this.IsResearchValid(proxy);
    }

    public override void Execute()
    {
        base.Execute();

        BuildProxy toBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        // The stored building is checked again for a free job before TakeJob assigns one to this
        // actor; without a free job the behaviour breaks off.
        if (toBuild != null && this.IsResearchValid(toBuild))
        {
            toBuild.TakeJob(m_Actor.Id);
            Complete();
        }
        else
        {
            BreakOff();
        }
    }

    public bool IsResearchValid(BuildProxy proxy)
    {
        if (proxy.HasAnyValidJob(m_Actor.Id))
        {
            // Only the first success writes m_Vo; later calls with another building return true
            // but leave the stored destination unchanged.
            if (!m_Vo.IsInit)
            {
                m_Vo.ToBuildId = proxy.Id;
                m_Vo.IsWork = true;
                m_Vo.IsInit = true;
            }
            return true;
        }
        return false;
    }

    public override void Stop()
    {
        base.Stop();
    }
}
