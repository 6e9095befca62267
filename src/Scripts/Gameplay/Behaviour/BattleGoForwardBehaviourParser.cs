/*
 * Walks a fighting actor forward along local x until it reaches the battle's distance line, one
 * step per frame through the update manager. IsValid looks up the battle parser and caches it.
 * Execute relies on that cached value and breaks off when it is null, when no events remain or
 * when the actor is already at the line. Every exit path removes the update handler, so a stopped
 * or pooled instance no longer moves the actor.
 */
using UnityEngine;

public class BattleGoForwardBehaviourParser : BaseActorBehaviourParser, IUpdate {

    private IBattleParser m_BattleParser;

    public override bool IsValid()
    {
        // Actors with a battle index of zero or less are not in a battle, so no parser is looked
        // up.
        if (m_Actor.BattleIndex > 0)
        {
            m_BattleParser = Singleton<BattleManager>.Instance.GetParser(m_Actor.BattleIndex);
            if (m_BattleParser != null&&m_BattleParser.IsFighting(m_Actor.Id))
            {
                if (m_BattleParser.RemainEventAmount > 0)
                {
                    if (m_Actor.LocalPosition.x < m_BattleParser.Distance)
                    {
	                    return true;                    
                    }
                }
            }
        }

        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();


        if (m_BattleParser!=null&&m_BattleParser.IsFighting(m_Actor.Id))
        {
            if (m_BattleParser.RemainEventAmount > 0)
            {
                if (m_Actor.LocalPosition.x < m_BattleParser.Distance)
                {
                    // Only x changes and y and z are kept, so the actor moves straight to the
                    // line: from (1,2,0) with Distance 5 the goal is (5,2,0).
                    m_GoalPosition = new Vector3(m_BattleParser.Distance, 
                        m_Actor.LocalPosition.y, m_Actor.LocalPosition.z);
                    UpdateDirection(m_GoalPosition);
                    m_Actor.PlayAction(ActionType.Walk);
                    Singleton<UpdateManager>.Instance.AddHandler(this);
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
        else
        {
            BreakOff();
        }
        
    }

    private Vector3 m_GoalPosition = Vector3.zero;

    public void OnUpdate(float delta)
    {
        if(m_Actor.MoveSpeed > 0)
        {
            var dis = VectorUtils.Distance(m_Actor.LocalPosition,  m_GoalPosition);
            // With a speed of zero nothing moves or completes. Once MoveTowards lands exactly on
            // the goal, the next frame sees distance zero and completes.
            if (dis > 0)
            {
                m_Actor.LocalPosition = VectorUtils.MoveTowards(m_Actor.LocalPosition, m_GoalPosition, m_Actor.MoveSpeed * delta);
            }
            else
            {
                Complete();
            }
        }
    
    }

    public override void Stop()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Stop();
    }

    public override void BreakOff()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.BreakOff();
    }

    protected override void Complete()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Complete();
    }

    public override void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_BattleParser = null;
        base.Recover();
    }
}
