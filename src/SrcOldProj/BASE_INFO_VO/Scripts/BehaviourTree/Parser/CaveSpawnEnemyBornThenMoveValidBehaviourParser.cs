/*
 * Moves an actor one step off its cell toward a random walkable neighbour. This applies while the
 * building the actor entered through exists and the actor is not standing on that building's iso
 * cell. Execute checks both conditions again and collects the walkable cells among the eight
 * neighbours. It then queues a single position, the chosen node plus a random offset, and starts
 * moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CaveSpawnEnemyBornThenMoveValidBehaviourParser : MoveToBehaviourParser
{
    public override bool IsValid()
    {
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.EntryBuildId);

        if (build == null)
            return false;

        // Standing on the building's own iso cell makes the behaviour invalid.
        if (build.IsoPosition.Equals(m_Actor.IsoPosition))
            return false;

        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();

        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.EntryBuildId);
        if (build == null)
        {
            BreakOff();
            return;
        }

        Vector2Int self = m_Actor.IsoPosition;
        if (build.IsoPosition.Equals(self))
        {
            BreakOff();
            return;
        }

        List<ANode> nodes = new List<ANode>();
        // Neighbour nodes that are null or not walkable are skipped.
        for (int i = 0; i < MapType.EightDirection.Length; i++)
        {
            var other = self + MapType.EightDirection[i];

            var node = Singleton<MapManager>.Instance.GetNode(other);

            if (node != null && node.Walkable)
            {
                nodes.Add(node);
            }
        }

        if (nodes.Count > 0)
        {
            ANode node = RandomUtils.GetRandomElm(nodes);

            // Only one position is queued, so the move is a single step; the offset varies the end
            // point around the node's position.
            AddNextPosition(node.Position + MapUtils.GetRandomMovePositionOffset());

            StartMove();

        }
        else
        {
            // With no walkable neighbour the actor cannot move, so the behaviour ends.
            BreakOff();
        }
    }
}
