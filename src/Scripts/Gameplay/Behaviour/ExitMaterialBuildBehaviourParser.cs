/*
 * Brings an actor out of its material supply building and makes it visible with range checks on.
 * Then it walks to the nearest valid road tile unless it is already on it. Without a supply
 * building id it completes at once.
 */
using UnityEngine;

public class ExitMaterialBuildBehaviourParser : MoveToBehaviourParser
{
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

		if (m_Vo.MaterialItemFromBuildId > 0)
		{
			m_Actor.Visible = true;
			m_Actor.RangeEnabled = true;

			var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
			if (build != null)
			{
				build.Exit(m_Actor.Id);
			}
			m_Actor.EntryBuildId = 0;
			
			Vector2Int currentIso = Singleton<MapManager>.Instance.GetIsoPosition(m_Actor.Position);
			Vector2Int needIso = Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(m_Actor.Position,true);
			
			var distance = Vector2Int.Distance(currentIso, needIso);
			
			// Distance between equal iso tiles is zero, so this branch means the actor already
			// stands on road.
			if (distance <= 0)
			{
				Complete();
			}
			else
			{
				Vector3 position = Singleton<MapManager>.Instance.GetWorldPosition(needIso);
				AddNextPosition(position);
				StartMove();
			}
        }
		else
		{
			Complete();
		}

	}

	public override void Stop()
	{
		m_Actor.WorkProgress = 0;
		base.Stop();
	}

	public override void BreakOff()
	{
		m_Actor.WorkProgress = 0;
		base.BreakOff();
	}
}
