/*
 * Walks the actor to the building that supplies its production input. A MaterialItemFromBuildId of
 * 0 or less means no input is needed, so IsValid accepts and Execute completes at once. Otherwise
 * the building must exist, be valid and be reachable by a non-empty path, or Execute breaks off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToMaterialBuildBehaviourParser : MoveToBehaviourParser
{
    public override bool IsValid()
    {
        // The work setup writes 0 here for recipes without an input, which turns this step into a
        // no-op.
        if (m_Vo.MaterialItemFromBuildId > 0)
        {
            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
            if (build == null || !build.IsValid)
            {
                return false;
            }

            List<UnityEngine.Vector3> path = build.FindPath(m_Actor.Position, true, m_Vo.IsPathOffset);
            if (path == null || path.Count <= 0)
            {
                return false;
            }
        }
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        if (m_Vo.MaterialItemFromBuildId > 0)
        {
            BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.MaterialItemFromBuildId);
            if (build == null || !build.IsValid)
            {
                BreakOff();
                return;
            }

            List<UnityEngine.Vector3> path = build.FindPath(m_Actor.Position, true, m_Vo.IsPathOffset);
            if (path == null || path.Count <= 0)
            {
                BreakOff();
                return;
            }

            AddPath(path);
            StartMove();
        }
        else
        {
            // With no material building to visit, the behaviour finishes without moving.
            Complete();
        }
    }
}
