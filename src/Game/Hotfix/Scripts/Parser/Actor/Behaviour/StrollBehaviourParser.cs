/*
 * Walks an actor node by node along a short stroll path, moving it each frame. IsValid asks
 * MapManager for a stroll path of 5 to 10 steps and stores it in m_Path, so Execute depends on
 * IsValid having run first. Execute registers with UpdateManager, and OnUpdate moves the actor
 * until it passes the last node, then calls Complete. Every exit path unregisters the update
 * handler and plays the idle animation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 散步
/// </summary>
public class StrollBehaviourParser : BaseActorBehaviourParser, IUpdate
{
    private List<ANode> m_Path;
    private ANode m_CurMoveNode;
    /// <summary>
    /// Index into m_Path of the node the actor is currently walking toward.
    /// </summary>
    private int m_Progress = 0;
    /// <summary>
    /// Seconds spent strolling; this is added to the actor's IdleTime when the stroll ends through
    /// BreakOff or Complete.
    /// </summary>
    private float m_PassTime = 0;

    public override bool IsValid()
    {
        m_Path = Singleton<MapManager>.Instance.FindStrollPath(m_Actor.Position, RandomUtils.GetRandom(5, 10));
        if (m_Path == null || m_Path.Count <= 0)
        {
            return false;
        }

        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();
        m_PassTime = 0;
        m_Progress = 0;
        m_CurMoveNode = m_Path[m_Progress];
        m_Actor.PlayAction(ActionType.Walk);
        UpdateDirection(m_CurMoveNode.Position);
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    public void OnUpdate(float deltaTime)
    {
        m_PassTime += deltaTime;
        Vector3 targetPos = m_CurMoveNode.Position;
        // The actor snaps to the node when it is closer than one frame's step. For example, speed
        // 2 and deltaTime 0.02 give a 0.04 threshold, so a node within 0.04 is reached this frame
        // and the next node is picked.
        if (VectorUtils.Distance(m_Actor.Position, targetPos) < (m_Actor.MoveSpeed * deltaTime))
        {
            m_Actor.Position = targetPos;
            m_Progress++;
            if (m_Progress < m_Path.Count)
            {
                m_CurMoveNode = m_Path[m_Progress];
                UpdateDirection(m_CurMoveNode.Position);
            }
            else
            {
                Complete();
            }
        }
        else
        {
            m_Actor.Position = Vector3.MoveTowards(m_Actor.Position, targetPos, m_Actor.MoveSpeed * deltaTime);
        }
    }

    public override void Stop()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.PlayAction(ActionType.Idle);
        base.Stop();
    }

    public override void BreakOff()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.PlayAction(ActionType.Idle);
        m_Actor.IdleTime += m_PassTime;
        m_CurMoveNode = null;
        m_Path = null;
        base.BreakOff();
    }

    protected override void Complete()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.PlayAction(ActionType.Idle);
        m_Actor.IdleTime += m_PassTime;
        m_CurMoveNode = null;
        m_Path = null;
        base.Complete();
    }

    public override void Recover()
    {
        m_Actor.PlayAction(ActionType.Idle);
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Path = null;
        m_CurMoveNode = null;
        m_Progress = 0;
        m_Path = null;
        base.Recover();
    }
}
