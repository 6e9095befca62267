/*
 * Cave battle stage whose fighters also enter and leave the building at the stage's entry
 * position.
 */
using UnityEngine;

public class CaveBattleParser : BaseBattleParser 
{
	/// <summary>
	/// Enters the building before the base entry; the -2 default equals ActorEntryX.
	/// </summary>
	public override void ActorEntry(long id, float distance = -2)
	{
		Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Config.EntryIsoPosition).Entry(id);
		base.ActorEntry(id,distance);
	}
	public override void ActorExit(long id)
	{
		BuildProxy biuldProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Config.EntryIsoPosition);
		if(biuldProxy != null)
		{
			biuldProxy.Exit(id);
		}
		base.ActorExit(id);
	}
}
