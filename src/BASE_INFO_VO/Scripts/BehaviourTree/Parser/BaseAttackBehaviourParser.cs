/*
 * Runs one attack cycle for an actor against the nearest enemy in its attack range, trying target
 * types in the order the subclass lists them. If the cooldown timestamp has passed, Execute
 * attacks at once. Otherwise it schedules CoolTimeCompleteHandler for the remaining cooldown,
 * which looks for a target again and then attacks or breaks off. Each attack schedules Complete
 * after the actor's attack speed. One timer id holds whichever timer is pending, and every exit
 * path clears it first.
 */
using UnityEngine;

public abstract class BaseAttackBehaviourParser : BaseActorBehaviourParser
{
    public abstract UnitType[] TargetTypes { get; }

    /// <summary>
    /// Id of the pending cooldown or attack-speed timer, where 0 means none; ClearTimer relies on
    /// that value to skip removal.
    /// </summary>
    private uint m_TimerId = 0;

    public override bool IsValid()
    {
        // The behaviour is valid as soon as any listed type has an enemy in range. An empty
        // TargetTypes array gives false.
        for(int i = 0;i<TargetTypes.Length;++i)
        {
            if (m_Actor.AttackRangeHandler.GetNearlyEnemy(TargetTypes[i]) != null)
                return true;
        }

        return false;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        base.Execute();

        // Drops any leftover timer before a new cycle, so a cooldown callback and an attack-speed
        // callback are never both pending.
        ClearTimer();

        IUnit target = null;
        // The first type with an enemy wins, so the array order is the priority order.
        for (int i = 0; i < TargetTypes.Length; ++i)
        {
             target = m_Actor.AttackRangeHandler.GetNearlyEnemy(TargetTypes[i]);
            if (target != null)
                break;
        }

        if (target != null)
        {
            float now = Singleton<TimerHeap>.Instance.Timestamp;
            //有可攻击的目标
            if (m_Actor.AttackCooldown <= now)
            {
                UpdateDirection(target.Position);
                DoAttack(target);
            }
            else //攻击冷却中
            {
                // Example: cooldown ends at 12.5 and now is 11.0, so the handler runs 1.5 later
                // and looks up the target again then.
                m_TimerId = Singleton<TimerHeap>.Instance.CallLater(m_Actor.AttackCooldown - now, CoolTimeCompleteHandler); //直接改成时间戳计算
            }
        }
        else
        {
            //没有可攻击的目标
            BreakOff();
        }
    }

    private void CoolTimeCompleteHandler()
    {
        // The timer has already fired, so the id is zeroed before DoAttack calls ClearTimer on it.
        m_TimerId = 0;

        IUnit target = null;
        for (int i = 0; i < TargetTypes.Length; ++i)
        {
            target = m_Actor.AttackRangeHandler.GetNearlyEnemy(TargetTypes[i]);
            if (target != null)
                break;
        }

        //攻击冷却完成
        if (target != null)
        {
            //更新朝向
            UpdateDirection(target.Position);

            DoAttack(target);
        }
        else
        {
            BreakOff();
        }
    }

    private void DoAttack(IUnit enemy)
    {
        ClearTimer();

        // The enemy is cast with as, so a target that is not an IActor is passed as null. Complete
        // is then scheduled AtkSpeed seconds later to end the behaviour.
        m_Actor.DoAttack(enemy as IActor);

        //攻速期间计时器
        m_TimerId = Singleton<TimerHeap>.Instance.CallLater(m_Actor.ProVo.AtkSpeed, Complete);
    }

    private void ClearTimer()
    {
        // Also the first step of Stop, BreakOff, Complete and Recover, so no callback stays queued
        // once the behaviour ends.
        if(m_TimerId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimerId);
            m_TimerId = 0;
        }
    }

    public override void Stop()
    {
        ClearTimer();

        base.Stop();
    }

    public override void BreakOff()
    {
        ClearTimer();

        base.BreakOff();
    }

    protected override void Complete()
    {
        ClearTimer();

        base.Complete();
    }

    public override void Recover()
    {
        ClearTimer();

        base.Recover();
    }
}
