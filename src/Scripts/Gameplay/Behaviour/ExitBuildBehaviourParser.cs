/*
 * Brings an actor back out of the building it entered. It leaves the building record and becomes
 * visible, with range checks on and progress cleared. Then it walks to the nearest valid road tile
 * if it stands on an unwalkable one.
 */
using UnityEngine;

public class ExitBuildBehaviourParser : MoveToBehaviourParser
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
		m_Actor.DisplyObject.transform.localScale=  Vector3.one;
        if (m_Actor.EntryBuildId>0)
        {
	        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.EntryBuildId);
	        if (build != null)
	        {
		        build.Exit(m_Actor.Id);
	        }
	        // Cleared even when the building no longer exists, so the actor keeps no stale
	        // building id.
	        m_Actor.EntryBuildId = 0;
        }
		
		m_Actor.WorkProgress = 0;
		m_Actor.Visible = true;
        m_Actor.RangeEnabled = true;
        Vector2Int isoPosition = Singleton<MapManager>.Instance.GetIsoPosition(m_Actor.Position);
        if (!Singleton<MapManager>.Instance.IsWalkabled(isoPosition.x,isoPosition.y))
        {
	        Vector2Int needIsoPos = Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(m_Actor.Position, true);
	        // When the nearest road tile is the current tile, no walk is needed and the behaviour
	        // completes at once.
	        if (isoPosition.Equals(needIsoPos))
	        {
		        Complete();
	        }
	        else
	        {
		        Vector3 position = Singleton<MapManager>.Instance.GetWorldPosition(needIsoPos);
		        AddNextPosition(position);
		        StartMove();

	        }
          
        }
        else
        {
	        Complete();
        }
       
		
	}

	protected override void Complete()
	{
		

		base.Complete();


	}
}
