/// <summary>
/// Moves an actor frame by frame toward the nearest enemy in view, following only the enemy's local
/// x. IsValid picks that enemy and stores it. Execute starts the walk animation and registers with
/// the update manager, and OnUpdate then steps the actor until its x matches the enemy's. If the
/// target dies mid-walk, the nearest enemy is picked again, and with none left the behaviour breaks
/// off. All four exit paths remove the update handler before calling the base class, so OnUpdate
/// stops being called.
/// </summary>
public class MoveToBattleRangeEnemyBehaviourParser : BaseActorBehaviourParser, IUpdate
{
    /// <summary>
    /// Set by IsValid and read by Execute and OnUpdate, so IsValid must run first on the same
    /// instance.
    /// </summary>
    private IActor m_EnemyTarget;
    public override bool IsValid()
    {
        m_EnemyTarget = m_Actor.ViewRangeHandler.GetNearlyEnemy(false);
        return m_EnemyTarget != null;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();
        if (m_EnemyTarget != null && !m_EnemyTarget.IsDead)
        {
            m_Actor.PlayAction(ActionType.Walk);
            UpdateDirection(m_EnemyTarget.Position);
            Singleton<UpdateManager>.Instance.AddHandler(this);
        }
        else
        {
            BreakOff();
        }
    }

    public void OnUpdate(float deltaTime)
    {
        // A dead target is replaced right away, and the actor turns to face the new one before
        // stepping.
        if (m_EnemyTarget.IsDead)
        {
            m_EnemyTarget = m_Actor.ViewRangeHandler.GetNearlyEnemy(false);
            if (m_EnemyTarget == null)
            {
                BreakOff();
                return;
            }
            UpdateDirection(m_EnemyTarget.Position);
        }

        
        // Only x follows the enemy, while y and z are kept, so the actor closes the horizontal gap
        // and ignores differences in height and depth.
        UnityEngine.Vector3 movePos = new UnityEngine.Vector3(m_EnemyTarget.LocalPosition.x, m_Actor.LocalPosition.y, m_Actor.LocalPosition.z);

        float distance = VectorUtils.Distance(m_Actor.LocalPosition, movePos);
        // Completes only when the distance is exactly 0; otherwise the actor advances by MoveSpeed
        // * deltaTime, so a speed of 2 and a delta of 0.05 give a step of 0.1.
        if (distance <= 0)
        {
            Complete();
        }
        else
        {
            m_Actor.LocalPosition = VectorUtils.MoveTowards(m_Actor.LocalPosition, movePos, m_Actor.MoveSpeed * deltaTime);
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
        base.Recover();
    }
}
