/*
 * Chases an enemy in view range and finds a new path whenever that enemy changes cell. Execute
 * registers ReCheckValidEnemyHandler with the timer heap at a 0.4 second delay and also runs the
 * check once straight away. Each check keeps the enemy chosen earlier while the map can still find
 * it, otherwise takes the nearest enemy in view, and breaks off when there is none. A new path is
 * requested only when the enemy's grid cell differs from the cell last pathed to. All four exit
 * methods remove the timer and reset the remembered enemy and cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToViewRangeEnemyBehaviourParser : MoveToBehaviourParser
{
    private long m_SelectEnemyId;
    /// <summary>
    /// Reset value for the last enemy cell; after a reset, any enemy cell other than (999, 999)
    /// counts as changed and triggers a new path.
    /// </summary>
    private Vector2Int FarAway = new Vector2Int(999, 999);
    /// <summary>
    /// The enemy's cell when the current path was made, compared on each check to decide whether to
    /// find a new path.
    /// </summary>
    private Vector2Int m_LastEnemyIsoPosition;
    /// <summary>
    /// Timer handle from the timer heap; 0 means no timer is registered.
    /// </summary>
    private uint m_TimeId;
    private const float DelayCheckTime = 0.4f;

    public override bool IsValid()
    {
        if (m_Actor.ViewRangeHandler.GetEnemyCount(false) > 0)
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
        m_TimeId = Singleton<TimerHeap>.Instance.AddTimer(DelayCheckTime, ReCheckValidEnemyHandler);
        ReCheckValidEnemyHandler();
    }

    public void ReCheckValidEnemyHandler()
    {
        IActor enemy = null;
        if (m_SelectEnemyId > 0)
        {
            enemy = Singleton<MapManager>.Instance.GetActor(m_SelectEnemyId);
        }

        if (enemy == null)
        {
            if (m_Actor.ViewRangeHandler.GetEnemyCount(false) > 0)
            {
                enemy = m_Actor.ViewRangeHandler.GetNearlyEnemy(false);
            }
        }

        if (enemy == null)
        {
            BreakOff();
            return;
        }

        // Any change of cell triggers a new path: an enemy moving from (4,7) to (5,7) gives a
        // distance of 1, while an unchanged cell keeps the current walk.
        if (Vector2Int.Distance(m_LastEnemyIsoPosition, enemy.IsoPosition) > 0)
        {
            List<UnityEngine.Vector3> path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, enemy.IsoPosition, true, true);
            // When no path is found, the old enemy id, cell and path are all kept, and the next
            // check tries again.
            if (path != null)
            {
                m_SelectEnemyId = enemy.Id;
                m_LastEnemyIsoPosition = enemy.IsoPosition;
                // StopMove clears the old waypoints so AddPath does not append to them; StartMove
                // then completes at once if the new path is empty.
                StopMove();
                AddPath(path);
                StartMove();
            }
        }
    }

    private void ClearTimer()
    {
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    public override void Stop()
    {
        ClearTimer();
        m_SelectEnemyId = 0;
        m_LastEnemyIsoPosition = FarAway;
        base.Stop();
    }

    public override void BreakOff()
    {
        ClearTimer();
        m_SelectEnemyId = 0;
        m_LastEnemyIsoPosition = FarAway;
        base.BreakOff();
    }

    protected override void Complete()
    {
        ClearTimer();
        m_SelectEnemyId = 0;
        m_LastEnemyIsoPosition = FarAway;
        base.Complete();
    }

    public override void Recover()
    {
        ClearTimer();
        m_SelectEnemyId = 0;
        m_LastEnemyIsoPosition = FarAway;
        base.Recover();
    }
}
