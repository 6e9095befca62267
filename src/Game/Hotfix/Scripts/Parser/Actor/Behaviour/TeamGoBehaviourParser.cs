/*
 * Staggers a team's departure. Each fighter waits a delay based on its position in the battle's
 * fighter list, then writes a colored departure line to the battle log and completes. Stop and
 * BreakOff cancel the pending timer and set the idea state to Reset.
 */
using UnityEngine;

/// <summary>
/// 队伍组队岀发
/// </summary>
public class TeamGoBehaviourParser : BaseActorBehaviourParser
{
    private uint m_TimeId = 0;
    private const float WaitTime = 0.3f;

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

        var battle = Singleton<BattleManager>.Instance.GetParser(m_Actor.BattleIndex);
        if (battle != null)
        {
            int index = battle.Config.Fighters.IndexOf(m_Actor.Id);
            // The delay is index times WaitTime: the first fighter (index 0) leaves at once, and
            // the third (index 2) leaves after 0.6 seconds.
            m_TimeId = Singleton<TimerHeap>.Instance.CallLater(index * WaitTime, this.Complete);
        }
        else
        {
            BreakOff();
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

    public override void BreakOff()
    {
        ClearTimer();
        m_Vo.IdeaStateType = IdeaStateType.Reset;
        base.BreakOff();
    }

    public override void Stop()
    {
        ClearTimer();
        m_Vo.IdeaStateType = IdeaStateType.Reset;
        base.Stop();
    }

    protected override void Complete()
    {
        // The timer has already fired, so its id is only cleared, not removed from TimerHeap.
        m_TimeId = 0;
        string content = ColorUtils.SetTextColor(m_Actor.Name, "#FF9900") + "出发前往探索新区域。";
        Singleton<BattleManager>.Instance.AddBattleLog(m_Actor.BattleIndex, content);
        base.Complete();
    }
}
