/*
 * Uses the same entry walk as the building version, but aimed at the building that supplies
 * materials. When no supply building is set (id zero or less), IsValid passes and Execute
 * completes at once without moving.
 */
using UnityEngine;

public class EntryMaterialBuildBehaviourParser : MoveToBehaviourParser
{
	public override bool IsValid()
	{

		if (m_Vo.MaterialItemFromBuildId>0)
		{
			var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
			if (build == null || build.IsValid == false)
			{
				return false;
			}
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
		if (m_Vo.MaterialItemFromBuildId > 0 )
		{
			var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
			if (build == null || build.IsValid == false || build.IsPrepareEntry(m_Actor.Position) == false)
			{
				BreakOff();
				return;
			}

			m_Actor.RangeEnabled = false;

			Vector3 position = build.GetNearEntryPosition(m_Actor.Position);
			Vector3 dirVal = (position - m_Actor.Position).normalized;
			position -= dirVal * 0.2f;
			AddNextPosition(position);
			StartMove();
		}
		else
		{
			Complete();
		}
	}

	protected override void Complete()
	{
		// The id is checked again because Execute also completes directly when it is not set, and
		// then there is no building to enter.
		if (m_Vo.MaterialItemFromBuildId > 0)
		{
			var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
			if (build != null)
			{
				m_Actor.Visible = false;
				m_Actor.EntryBuildId = build.Id;
				build.Entry(m_Actor.Id);
				base.Complete();
			}
			else
			{
				// The supply building disappeared during the walk, so the idea state is reset.
				m_Vo.IdeaStateType = IdeaStateType.Reset;
				base.Complete();
			}
		}
		else
		{
			base.Complete();
		}
	}
}
