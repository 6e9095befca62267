/*
 * Actor behaviour that keeps attacking the nearest living enemy in range. Execute shows the HP bar
 * permanently and registers with UpdateManager. OnUpdate then counts down the cooldown, attacks
 * and restarts the cooldown, or calls Complete once no living enemy remains. Complete, BreakOff,
 * Stop and Recover all unregister from updates. Complete and BreakOff also put the HP bar back to
 * normal.
 */
using System;
using UnityEngine;

public class AttackBehaviourParser : BaseActorBehaviourParser, IUpdate, IMonoHandler
{

    /// <summary>
    /// 前提条件判断必须重写
    /// </summary>
    /// <returns></returns>
    public override bool IsValid()
    {
        if (m_Actor.AttackRangeHandler.GetEnemyCount() > 0)
        {
            IActor actor = m_Actor.AttackRangeHandler.GetNearlyEnemy();
            if (actor != null && !actor.IsDead)
            {
                return true;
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

        m_Actor.HpParser.Type = HpBarType.AlwaysShow;

        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    public void OnUpdate(float deltaTime)
    {
        // Example: AtkSpeed 1.5 and frames of 0.5 s give 1.0, 0.5, 0.0, then an attack on the
        // fourth frame. A cooldown that overshoots below zero, such as 0.3 - 0.5 = -0.2, attacks
        // on the next frame and is then reset to the full AtkSpeed.
        if (m_Actor.AttackCooldown > 0)
        {
            m_Actor.AttackCooldown -= deltaTime;
            return;
        }

        if (m_Actor.AttackRangeHandler.GetEnemyCount() > 0)
        {
            IActor actor = m_Actor.AttackRangeHandler.GetNearlyEnemy();
            if (actor != null && !actor.IsDead)
            {
                //设置攻击冷却时间
                m_Actor.AttackCooldown = m_Actor.ProVo.AtkSpeed;
                //更新方向
                UpdateDirection(actor.Position);
                //攻击                
                m_Actor.DoAttack(actor);
                return;
            }
        }

        // Reached when no enemy is in range or the nearest one is null or dead, which ends the
        // behaviour.
        Complete();
    }

    public override void Stop()
    {
        // Unlike BreakOff and Complete, Stop leaves the HP bar type as it is.
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Stop();
    }

    public override void BreakOff()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.HpParser.Type = HpBarType.Normal;
        base.BreakOff();
    }

    protected override void Complete()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Actor.HpParser.Type = HpBarType.Normal;
        base.Complete();
    }

    public override void Recover()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Recover();
    }
}
