/*
 * Makes a resident that is carrying another actor throw it to that actor's home. IsValid requires
 * ToBuildId to name an existing building. Execute looks up the target resident by ToActorId, faces
 * the target's home if that building exists, and plays the Throw action with ThrowHandler as its
 * callback. ThrowHandler releases the carried actor, sends the target along a parabola to its own
 * Home and completes.
 */
using UnityEngine;

/// <summary>
/// 往建筑抛角色
/// </summary>
public class ThrowActorToBuildBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        if (m_Vo.ToBuildId > 0 &&
            Model<BuildModel, BuildModelEventType>.Instance.HasBuild(m_Vo.ToBuildId))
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

        if (m_Vo.ToActorId > 0)
        {
            var tar = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.ToActorId);
            if (tar != null)
            {
                var home = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(tar.Home);
                if (home != null)
                {
                    UpdateDirection(home.Position);
                }
                m_Actor.PlayAction(ActionType.Throw, ThrowHandler);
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

    private void ThrowHandler(object[] args)
    {
        var res = m_Actor as ResidentActor;
        if (res != null)
        {
            // The throw path passes false to StopCarryActor, while Stop and BreakOff pass true.
            res.StopCarryActor(false);
        }
        if (m_Vo.ToActorId > 0)
        {
            // The target is looked up again because this callback runs after the animation, and a
            // target that can no longer be found makes the behaviour break off.
            var tar = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.ToActorId);
            if (tar != null)
            {
                tar.ParabolaToBuild(tar.Home);
                Complete();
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

    public override void Stop()
    {
        var res = m_Actor as ResidentActor;
        if (res != null)
        {
            res.StopCarryActor(true);
        }
        base.Stop();
    }

    public override void BreakOff()
    {
        var res = m_Actor as ResidentActor;
        if (res != null)
        {
            res.StopCarryActor(true);
        }
        base.BreakOff();
    }

    protected override void Complete()
    {
        base.Complete();
    }
}
