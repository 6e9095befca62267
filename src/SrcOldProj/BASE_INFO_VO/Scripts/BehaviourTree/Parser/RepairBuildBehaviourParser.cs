/*
 * Repairs the building whose id sits in the vo over a span that shrinks with the actor's work
 * speed, and shows progress on the actor. Completing restores that building to full hp and calls
 * ExecuteJobTask with the actor's id. Stop, BreakOff and Complete all reset WorkProgress to 0.
 */
using UnityEngine;

public class RepairBuildBehaviourParser : TimeProgressBehaviourParser
{
    private const float RepairTime = 5f;

    public override bool IsValid()
    {
        // Valid when the actor has no entry building (id 0 or less) or that building still exists.
        // The repair target itself is checked in Execute.
        return m_Actor.EntryBuildId <= 0 || Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Actor.EntryBuildId) != null;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;

        // Example: WorkSpeed 0.25 gives 5 / 1.25 = 4 seconds, and WorkSpeed 0 gives the full 5.
        base.Execute();

        //按工作人员工作速度
        if (Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId) != null)
            StartTime(RepairTime / (1 + m_Actor.WorkSpeed));
        else
            BreakOff();
    }

    protected override void ProgressHandler(float progress)
    {
        //更新显示
        m_Actor.WorkProgress = progress;
    }

    public override void Stop()
    {
        m_Actor.WorkProgress = 0f;
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.WorkProgress = 0f;

        base.BreakOff();
    }

    protected override void Complete()
    {
        m_Actor.WorkProgress = 0f;

        //修理
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Vo.ToBuildId);

        if (build != null)
        {
            // Hp is restored all at once at the end, so breaking off midway leaves it unchanged.
            build.FixHp(build.ProVo.HpMax);
            build.ExecuteJobTask(m_Actor.Id);
        }

        base.Complete();
    }
}
