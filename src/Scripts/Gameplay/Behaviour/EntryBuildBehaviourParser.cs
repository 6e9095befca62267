/*
 * Walks an actor to the nearest entry of its target building and puts it inside on arrival, hiding
 * it and recording the building.
 */
using UnityEngine;

public class EntryBuildBehaviourParser : MoveToBehaviourParser
{
	public override bool IsValid()
	{
		var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
		if (build==null||build.IsValid==false)
		{
			return false;
		}

		return true;
	}

	public override void Execute()
	{
		if (m_IsExecuting)
		{
			return;
		}

		base.Execute();

		var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
		if ( build == null || build.IsValid==false||build.IsPrepareEntry(m_Actor.Position)==false)
		{
			Singleton<LogMgr>.Instance.Log("角色【" + m_Actor.Id + "】的行为无法执行:",GetType());
			BreakOff();
			return;
		}

		// Range checks are turned off for the walk, and the exit parsers turn them back on.
		m_Actor.RangeEnabled = false;
		Vector3 position = build.GetNearEntryPosition(m_Actor.Position);
		Vector3 dirVal = (position - m_Actor.Position).normalized;
		// The walk stops 0.2 units short along the approach: from (0,0,0) toward an entry at
		// (1,0,0) the target becomes (0.8,0,0).
		position -= dirVal * 0.2f;
		AddNextPosition(position);
		StartMove();
	}

	protected override void Complete()
	{
		var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);
		if (build!=null)
		{
			
			m_Actor.Visible = false;
			m_Actor.EntryBuildId = build.Id;
			build.Entry(m_Actor.Id);
			base.Complete();
		}
		else
		{
			// If the building vanished during the walk, the idea state is set to Reset instead of
			// entering.
			m_Vo.IdeaStateType = IdeaStateType.Reset;
			base.Complete();
		}
		
	}
}
