/*
 * Checks that an actor assigned to a battle can reach a rally building and records the first
 * reachable one as its destination; Execute completes at once.
 */
using System.Collections.Generic;

public class InitGoBattleBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        // A BattleIndex of 0 or less means no battle, so the actor is never sent to a rally point.
        if (m_Actor.BattleIndex > 0)
        {
            List<BuildProxy> builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(BuildType.Rally);
            if (builds != null && builds.Count > 0)
            {
                for (int index = 0, count = builds.Count; index < count; index++)
                {
                    BuildProxy proxy = builds[index];
                    // 检测路线有效值
                    List<UnityEngine.Vector3> path = proxy.FindPath(m_Actor.Position, true, true);
                    if (path != null)
                    {
                        // Once IsInit is set the target stays fixed, but IsValid still requires
                        // that some rally building is reachable right now.
                        if (!m_Vo.IsInit)
                        {
                            m_Vo.ToBuildId = proxy.Id;
                            m_Vo.IsInit = true;
                        }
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
            return;
        base.Execute();

        Complete();
    }
}
