/*
 * Walks a battling actor to the entry cell of its battle. IsValid only requires a BattleIndex
 * above 0. Execute gets the battle parser for that index, takes the valid road cell nearest the
 * configured entry position and walks the path found to it. It breaks off when there is no parser
 * or no path.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToBattleEntryPositionBehaviourParser : MoveToBehaviourParser
{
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
            return;
        base.Execute();

        IBattleParser parser = Singleton<BattleManager>.Instance.GetParser(m_Actor.BattleIndex);
        if (parser != null)
        {
            // The path leads to the valid road cell nearest the configured entry cell, not to the
            // entry cell itself.
            UnityEngine.Vector2Int entryIsoPosition = Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(m_Actor.Position, parser.Config.EntryIsoPosition, false);
            List<UnityEngine.Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, entryIsoPosition, true, m_Vo.IsPathOffset);
            if (path != null)
            {
                AddPath(path);
                StartMove();
            }
            else
            {
                BreakOff();
            }
        }
        else
        {
            BreakOff();
        }
    }
}
