/*
 * Makes a battle team member wait at the rally point. Execute reports the actor's arrival to
 * BattleManager, writes a colored line to the battle log and registers for updates. Each frame,
 * OnUpdate completes once BattleManager says the rally is done or once MaxWaitTime seconds have
 * passed, and breaks off if the actor is no longer in a battle. Stop and BreakOff set the idea
 * state to Reset; Complete does not.
 */
using UnityEngine;

/// <summary>
/// 等待队友
/// </summary>
public class WaitTeammateBehaviourParser : BaseActorBehaviourParser, IUpdate
{
    private float m_WaitTime = 0f;
    /// <summary>
    /// Upper limit in seconds; once it is passed, the actor completes even if not every teammate
    /// has arrived.
    /// </summary>
    private const float MaxWaitTime = 20;

    public override bool IsValid()
    {
        if (m_Actor.BattleIndex > 0)
        {
            return true;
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
        m_WaitTime = 0;

        if (m_Actor.BattleIndex > 0)
        {
            Singleton<BattleManager>.Instance.ActorRallyDone(m_Actor.Id);
            string content = ColorUtils.SetTextColor(m_Actor.Name, "#FF9900") + "已到达集结点等待其他队员。";
            Singleton<BattleManager>.Instance.AddBattleLog(m_Actor.BattleIndex, content);
            Singleton<UpdateManager>.Instance.AddHandler(this);
        }
        else
        {
            BreakOff();
        }
    }

    public void OnUpdate(float deltaTime)
    {
        m_WaitTime += deltaTime;

        // The timeout is checked first, so after 20 seconds the rally state is no longer
        // consulted.
        if (m_WaitTime > MaxWaitTime)
        {
            Complete();
        }
        else if (m_Actor != null)
        {
            if (m_Actor.BattleIndex > 0)
            {
                if (Singleton<BattleManager>.Instance.IsRallyDone(m_Actor.BattleIndex))
                {
                    Complete();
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

    public override void BreakOff()
    {
        m_WaitTime = 0;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Vo.IdeaStateType = IdeaStateType.Reset;
        base.BreakOff();
    }

    public override void Stop()
    {
        m_WaitTime = 0;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        m_Vo.IdeaStateType = IdeaStateType.Reset;
        base.Stop();
    }

    protected override void Complete()
    {
        m_WaitTime = 0;
        Singleton<UpdateManager>.Instance.RemoveHandler(this);

        base.Complete();
    }
}
