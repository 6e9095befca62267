/*
 * Moves a wild enemy to its next patrol position from WildEnemyModel (called with false); the
 * position is added as a single next point rather than a searched path, and then movement starts.
 */
using UnityEngine;

/// <summary>
/// 巡逻点移动
/// </summary>
public class WildEnemyPatrolBehaviourParser : MoveToBehaviourParser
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
        var pos = Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetValidPatrolPosition(m_Actor.Id, false);
        AddNextPosition(pos);
        StartMove();
    }

}
