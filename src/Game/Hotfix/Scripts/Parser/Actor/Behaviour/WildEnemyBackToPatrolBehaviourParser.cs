/*
 * Sends a wild enemy back to a patrol position chosen by WildEnemyModel (called with true). It
 * walks a MapManager path through the MoveToBehaviourParser base and breaks off when no path is
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 返回巡逻点
/// </summary>
public class WildEnemyBackToPatrolBehaviourParser : MoveToBehaviourParser
{
    private uint m_TimeId = 0;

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
        var pos = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetValidPatrolPosition(m_Actor.Id, true);
        List<Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, pos, true, true);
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

}
