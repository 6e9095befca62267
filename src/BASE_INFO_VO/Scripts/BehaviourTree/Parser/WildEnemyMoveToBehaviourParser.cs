/*
 * Walks an actor in a straight line to the Recruit building without pathfinding. Execute samples
 * points along the segment every 0.15 units and keeps the first point in each map node it crosses.
 * It then hands those points to the move base as the path, or breaks off when there is no building
 * or no point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WildEnemyMoveToBehaviourParser : MoveToBehaviourParser
{
    public UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }

    private UnitType[] m_TargetTypes = new UnitType[]
    {
        UnitType.CenterBuild,
    };

    /// <summary>
    /// Step length between sampled points; a smaller step samples more points inside each node.
    /// </summary>
    private float m_PointDistance = 0.15f;

    public override bool IsValid()
    {
        for (int i = 0; i < TargetTypes.Length; ++i)
        {
            if(Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit) != null)
                return true;
        }

        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();

        IUnit target = null;

        for (int i = 0; i < TargetTypes.Length; ++i)
        {
            target = Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit);

            if(target != null)
                break;
        }

        if (target != null)
        {
            //直线路径
            List<ANode> nodes = new List<ANode>();
            List<Vector3> pos = new List<Vector3>();

            Vector3 cur = m_Actor.Position;
            Vector3 end = target.Position;

            // Example: with 1.0 to go, samples fall at 0, 0.15 and on up to 0.75. At 0.9 only 0.1
            // remains, so the loop stops, and the end point itself is never added.
            while (VectorUtils.Distance(cur, end) > m_PointDistance)
            {
                Vector2Int iso = Singleton<MapManager>.Instance.GetIsoPosition(cur);

                var node = Singleton<MapManager>.Instance.GetNode(iso);

                // Only the first sample inside each node is kept, so the path holds one point per
                // node crossed.
                if (!nodes.Contains(node))
                {
                    nodes.Add(node);
                    pos.Add(cur);
                }

                cur = Vector3.MoveTowards(cur, end, m_PointDistance);
            }

            // An actor already within 0.15 of the target samples nothing and breaks off.
            if (pos.Count > 0)
            {
                AddPath(pos);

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
