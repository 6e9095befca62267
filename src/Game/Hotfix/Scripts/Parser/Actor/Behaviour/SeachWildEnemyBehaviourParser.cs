/*
 * Moves an actor toward the nearest wild enemy group. IsValid and Execute each ask WildEnemyModel
 * for the group nearest the actor and MapManager for a path to it. Execute then hands that path to
 * the MoveToBehaviourParser base to walk.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 寻找野怪
/// </summary>
public class SeachWildEnemyBehaviourParser : MoveToBehaviourParser
{
    public override bool IsValid()
    {
        if (Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GroupAmount > 0)
        {
            var nearGroupPos = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetNearGroup(m_Actor.Position);
            var path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, nearGroupPos, true, true);
            if (path != null)
            {
                return true;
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

        // IsValid keeps no result, so the group check and path search run again here; if either
        // fails the behaviour breaks off instead of moving.
        if (Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GroupAmount > 0)
        {
            var nearGroupPos = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetNearGroup(m_Actor.Position);
            List<Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, nearGroupPos, true, true);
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
