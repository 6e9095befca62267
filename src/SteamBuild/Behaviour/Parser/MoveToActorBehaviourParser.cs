/*
 * Walks the actor to another actor's grid cell. IsValid and Execute both look up the target by
 * ToActorId and ask the map for a path. Execute hands the path to the base class to walk, and
 * breaks off when the id is unset, the target actor is gone or no path exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToActorBehaviourParser : MoveToBehaviourParser
{
    public override bool IsValid()
    {
        if (m_Vo.ToActorId > 0)
        {
            IActor actor = Singleton<MapManager>.Instance.GetActor(m_Vo.ToActorId);
            if (actor != null)
            {
                List<UnityEngine.Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, actor.IsoPosition, true, m_Vo.IsPathOffset);
                if (path != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        // An id of 0 or less means no target was set.
        if (m_Vo.ToActorId <= 0)
        {
            BreakOff();
            return;
        }

        IActor actor = Singleton<MapManager>.Instance.GetActor(m_Vo.ToActorId);
        if (actor == null)
        {
            BreakOff();
            return;
        }

        // The path is computed again from the current positions rather than reused from IsValid,
        // and here the offset argument is always true.
        List<UnityEngine.Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, actor.IsoPosition, true, true);
        if (path == null)
        {
            BreakOff();
            return;
        }

        AddPath(path);
        StartMove();
    }
}
