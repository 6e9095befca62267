/*
 * Walks an actor in a battle to the battle's entry point. On arrival it stops the move and
 * registers the actor with the battle manager as entered.
 */
using UnityEngine;

public class EntryBattleBehaviourParser : MoveToBehaviourParser {
   
    public override bool IsValid()
    {
        if (m_Actor.BattleIndex > 0)
        {
            return true;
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

        var battle = Singleton<BattleManager>.Instance.GetParser(m_Actor.BattleIndex);

        if (battle == null)
        {
            BreakOff();
            return;
        }
        Vector3 position =Singleton<MapManager>.Instance.GetWorldPosition(battle.Config.EntryIsoPosition);
        Vector3 dirVal = (position - m_Actor.Position).normalized;
        // The target is pulled 0.2 units back toward the actor, so the walk stops just short of
        // the entry position.
        position -= dirVal * 0.2f;
        AddNextPosition(position);
        StartMove();
    }

    protected override void Complete()
    {
        StopMove();
        Singleton<LogMgr>.Instance.Log("进入探索战斗:" + m_Actor.Id);
        Singleton<BattleManager>.Instance.ActorEntryBattle(m_Actor.Id);

    }
}
