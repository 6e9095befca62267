/*
 * Walks the actor to the grid cell stored in ToIsoPosition. IsValid always accepts, so
 * reachability is checked only in Execute, which breaks off when the map finds no path.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToIsoPositionBehaviourParser : MoveToBehaviourParser
{
    public override bool IsValid()
    {
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        List<UnityEngine.Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, m_Vo.ToIsoPosition, true, m_Vo.IsPathOffset);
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
