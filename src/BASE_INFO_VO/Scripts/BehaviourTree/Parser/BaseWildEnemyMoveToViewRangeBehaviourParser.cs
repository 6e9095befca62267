/*
 * Moves an actor along a map path toward an enemy it can see. IsValid stores the id of the first
 * matching enemy. Execute reuses that enemy if it still exists and is alive, otherwise searches
 * again, then replaces the current path with one from MapManager or breaks off.
 */
using UnityEngine;

public abstract class BaseWildEnemyMoveToViewRangeBehaviourParser : MoveToBehaviourParser
{
    public abstract UnitType[] TargetTypes { get; }

    /// <summary>
    /// Set only by IsValid, so Execute depends on IsValid having run before it.
    /// </summary>
    private long m_SelectEnemyId;

    public override bool IsValid()
    {
        for (int i = 0; i < TargetTypes.Length; ++i)
        {
            var target = ActorProUtils.GetValidViewRangeEnemy(m_Actor, TargetTypes[i]);

            if (target != null)
            {
                m_SelectEnemyId = target.Id;

                return true;
            }
        }
        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();

        {
            // The stored id may be stale, so the unit is fetched again and checked for death.
            IUnit target = Singleton<MapManager>.Instance.GetActor(m_SelectEnemyId);

            if (target == null || target.IsDead)
            {
                //寻找抵达视野范围内的设施
                for (int i = 0; i < TargetTypes.Length; ++i)
                {
                    target = ActorProUtils.GetValidViewRangeEnemy(m_Actor, TargetTypes[i]);

                    if (target != null)
                        break;
                }
            }

            if (target == null)
            {
                BreakOff();
                return;
            }

            var path = Singleton<MapManager>.Instance.FindPath(m_Actor.Position, target.Position, true, true);

            if (path != null)
            {
                // Stopping before AddPath keeps the old route from mixing with the new one.
                StopMove();
                AddPath(path);
                StartMove();
            }
            else
            {
                BreakOff();
            }
        }
    }
}
