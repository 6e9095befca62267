/*
 * Picks a production building for a risker and, when the recipe needs an input, a building that
 * holds that input. Assigned works that have produce entries and a free job are tried first; only
 * when none qualifies is the job model asked for a valid produce job. IsWorkValid reads the recipe
 * of the building's current job task. If that recipe needs an item, the item model must find a
 * building holding the required amount; otherwise no material step is recorded. The first success
 * fills m_Vo, and Execute checks the stored building again before TakeJob claims a job.
 */
using UnityEngine;

public class InitWorkInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        RiskerActor riskerActor = this.GetActor<RiskerActor>();
        if (riskerActor.AssignWorks.Count > 0)
        {
            for (int index = 0, count = riskerActor.AssignWorks.Count; index < count; index++)
            {
                BuildProxy workProxy = riskerActor.AssignWorks[index];
                if (workProxy.Lo.Produces != null && workProxy.Lo.Produces.Count > 0 && workProxy.HasAnyValidJob(riskerActor.Id))
                {
                    // Returns the verdict of the first qualifying assigned building, even when its
                    // material is unavailable; the job model is then not tried.
                    return this.IsWorkValid(workProxy);
                }
            }
        }

        BuildProxy proxy = Model<JobModel, BaseModelEvent>.Instance.GetValidJobFrom(JobType.Produce, m_Actor);
        return proxy != null && this.IsWorkValid(proxy);
    }

    public override void Execute()
    {
        base.Execute();

        BuildProxy toBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
        if (toBuild != null && this.IsWorkValid(toBuild))
        {
            toBuild.TakeJob(m_Actor.Id);
            Complete();
        }
        else
        {
            BreakOff();
        }
    }

    public bool IsWorkValid(BuildProxy proxy)
    {
        if (!proxy.HasAnyValidJob(m_Actor.Id))
        {
            return false;
        }

        // The recipe comes from the building's current JobTask, so changing JobTask changes the
        // required input.
        var produceConfigLO = Actor.ProduceConfigLO.Get(proxy.Vo.JobTask);
        int materialItemId = produceConfigLO.NeedItem;
        int materialItemAmount = produceConfigLO.NeedItemAmount;
        // A material run is needed only when both the id and the amount are above 0; for example,
        // NeedItem 5 with NeedItemAmount 0 is treated as needing no input.
        if (materialItemId > 0 && materialItemAmount > 0)
        {
            // The search is made relative to the workshop's grid position, so the material source
            // is chosen for the workshop, not for the actor.
            BuildProxy materialItemBuild = Model<ItemModel, BaseModelEvent>.Instance.GetItemFromBuild(materialItemId, materialItemAmount, proxy.IsoPosition);
            if (materialItemBuild != null)
            {
                if (!m_Vo.IsInit)
                {
                    m_Vo.MaterialItemId = materialItemId;
                    m_Vo.MaterialItemAmount = materialItemAmount;
                    m_Vo.MaterialItemFromBuildId = materialItemBuild.Id;
                    m_Vo.ToBuildId = proxy.Id;
                    m_Vo.ProduceId = produceConfigLO.id;
                    m_Vo.IsWork = true;
                    m_Vo.IsInit = true;
                }
                return true;
            }
        }
        else
        {
            // The material fields are zeroed explicitly so that the move to the material building
            // sees an id of 0 and completes without moving.
            if (!m_Vo.IsInit)
            {
                m_Vo.MaterialItemId = 0;
                m_Vo.MaterialItemAmount = 0;
                m_Vo.MaterialItemFromBuildId = 0;
                m_Vo.ToBuildId = proxy.Id;
                m_Vo.ProduceId = produceConfigLO.id;
                m_Vo.IsWork = true;
                m_Vo.IsInit = true;
            }
            return true;
        }

        // Reached only when an input is needed but no building holds enough of it.
        return false;
    }

    public override void Stop()
    {
        base.Stop();
    }
}
