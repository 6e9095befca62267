/// <summary>
/// Switches the actor to the Idle action state and passes Complete as the callback, so the
/// behaviour ends when the change finishes; it completes at once if the actor is already Idle. Stop
/// and BreakOff cancel any pending change.
/// </summary>
public class ToIdleActionStateBehaviourParser : BaseActorBehaviourParser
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
        if (m_Actor.ActionState != ActionStateType.Idle)
        {
            m_Actor.ChangeActionState(ActionStateType.Idle, Complete);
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
