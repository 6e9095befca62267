/*
 * Assigns an aid job to an actor outside battle and does the work in IsValid. It scans fallen
 * actors, and for the first one reachable by path it takes an aid job. It then stores the rescued
 * actor and that actor's home building in the behaviour data, and Execute only completes.
 */
using System.Collections.Generic;

public class InitAidInfoBehaviourParser : BaseActorBehaviourParser
{
	public override bool IsValid()
	{
        if (m_Actor.BattleIndex<=0&&Model<JobModel,BaseModelEvent>.Instance.HasAidJob()&&m_Vo.IsInit==false)
        {
            List<long> members = Model<JobModel, BaseModelEvent>.Instance.GetFallDownActors();
            if (members != null && members.Count > 0)
            {
                for (int i = 0; i < members.Count; i++)
                {
                    var actor= Singleton<MapManager>.Instance.GetActor(members[i]);
                    if (actor != null)
                    {
                        if (Singleton<MapManager>.Instance.FindPath(m_Actor.Position, actor.IsoPosition,true,true) != null)
                        {
	                        // The stored id is whatever TakeAidJob returns, not members[i]. If
	                        // that actor has no home the loop goes on and may take another job.
	                        m_Vo.ToActorId = Model<JobModel, BaseModelEvent>.Instance.TakeAidJob(m_Actor.Id);
	                        var targetActor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.ToActorId);
	                        if (targetActor != null && targetActor.Home > 0)
	                        {
		                        m_Vo.ToBuildId = targetActor.Home;
		                        m_Vo.IsInit = true;
		                        m_Vo.IsAid = true;
		                        return true;
	                        }
                        }
                    }
                }
            }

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

        Complete();
    }
}
