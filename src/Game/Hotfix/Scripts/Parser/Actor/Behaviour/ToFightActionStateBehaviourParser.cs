/// <summary>
/// Switches the actor to the Fight action state and completes when the switch reports back through
/// the Complete callback, or completes at once if the actor is already in Fight. Stop and BreakOff
/// cancel a pending switch.
/// </summary>
public class ToFightActionStateBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        return true;
    }

    public override void Execute()
    {
        if (m_IsExecuting)
        {
            return;
        }

        base.Execute();
        if (m_Actor.ActionState != ActionStateType.Fight)
        {
            m_Actor.ChangeActionState(ActionStateType.Fight, Complete);
        }
        else
        {
            Complete();
        }
    }

    public override void Stop()
    {
        m_Actor.StopChangeActionState();
        base.Stop();
    }

    public override void BreakOff()
    {
        m_Actor.StopChangeActionState();
        base.BreakOff();
    }
}
