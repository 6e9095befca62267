/*
 * Base class for walking an actor along a list of world positions. Subclasses fill the path with
 * AddPath or AddNextPosition and then call StartMove, which chooses the walk animation, registers
 * for per-frame updates and turns the actor toward the first point. OnUpdate moves toward the head
 * of the list, removes it once it lies within one frame's step, and completes when the list is
 * empty. Stop, BreakOff, Complete and Recover all call StopMove first, which clears the path,
 * unregisters from updates and sets the actor to idle, so no waypoints carry over to the next run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToBehaviourParser : BaseActorBehaviourParser, IUpdate, IDrawGizmos
{
    /// <summary>
    /// Waypoints in visiting order; index 0 is the current target and is removed once reached.
    /// </summary>
    private List<Vector3> m_Path = new List<Vector3>();

    public override bool IsValid()
    {
        return true;
    }

    protected void AddPath(List<Vector3> path)
    {
        // Null or empty paths are ignored, and new points are appended after any waypoints still
        // in the list.
        if (path != null && path.Count > 0)
        {
            m_Path.AddRange(path);
        }
    }

    protected void AddNextPosition(Vector3 position)
    {
        m_Path.Add(position);
    }

    protected void StartMove()
    {
        if (m_Path.Count > 0)
        {
            // Only risker actors get carrying animations: aid walk when carrying another actor,
            // carry walk when holding package items, and plain walk otherwise.
            if (m_Actor.Vo.Type == ActorType.Risker)
            {
                if ((m_Actor as ResidentActor).IsCarryingActor())
                {
                    m_Actor.PlayAction(ActionType.AidWalk);
                }
                else if (m_Actor.PackageItemAmount > 0)
                {
                    m_Actor.PlayAction(ActionType.CarryWalk);
                }
                else
                {
                    m_Actor.PlayAction(ActionType.Walk);
                }

            }
            else
            {
                m_Actor.PlayAction(ActionType.Walk);
            }
            Singleton<UpdateManager>.Instance.AddHandler(this);
            UpdateDirection(m_Path[0]);
        }
        else
        {
            // An empty path leaves nothing to walk, so the behaviour completes immediately.
            Complete();
        }
    }

    protected void StopMove()
    {
        m_Path.Clear();
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.PlayAction(ActionType.Idle);
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_Path != null && m_Path.Count > 0)
        {
            Vector3 position = m_Path[0];

            float distance = VectorUtils.Distance(m_Actor.Position, position);
            // The actor snaps onto a waypoint once it is within one frame's step: a speed of 3 and
            // a delta of 0.02 give a step of 0.06, so a point 0.05 away is reached this frame.
            if (distance < m_Actor.MoveSpeed * deltaTime)
            {
                m_Actor.Position = position;
                m_Path.RemoveAt(0);
                if (m_Path.Count > 0)
                {
                    UpdateDirection(m_Path[0]);
                }
                else
                {
                    // Completing runs StopMove, which also unregisters this update handler.
                    Complete();
                }
            }
            else
            {
                m_Actor.Position = Vector3.MoveTowards(m_Actor.Position, position, m_Actor.MoveSpeed * deltaTime);
            }
        }
        else
        {
            // Completes if updates arrive with an empty path.
            Complete();
        }
    }

    public void OnDrawGizmos()
    {
        if (m_Path.Count > 0)
        {
            // Draws green debug lines from the actor to the first waypoint and then between each
            // pair of consecutive waypoints.
            Gizmos.color = Color.green;
            Vector3 pathFirst = m_Path[0];
            Gizmos.DrawLine(m_Actor.Position, pathFirst);

            int count = m_Path.Count;
            if (count > 1)
            {
                for (int index = 0; index < count - 1; index++)
                {
                    Gizmos.DrawLine(m_Path[index], m_Path[index + 1]);
                }
            }
        }
    }

    public override void Stop()
    {
        StopMove();
        base.Stop();
    }

    public override void BreakOff()
    {
        StopMove();
        base.BreakOff();
    }

    protected override void Complete()
    {
        StopMove();
        base.Complete();
    }

    public override void Recover()
    {
        StopMove();
        base.Recover();
    }
}
