/// <summary>
/// Moves a visitor out of its hotel and onto the bus's leave list. IsValid accepts while the bus's
/// leave list is shorter than the group and does not already hold this visitor. Execute exits the
/// visitor from the hotel building, calls EntryToLeave on the group's bus and completes at once.
/// </summary>
public class VisitorEntryLeaveBusBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        VisitorActor actor = m_Actor as VisitorActor;
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(actor.VisitorVo.Hotel);
        if (groupVo.Bus.LeaveActors.Count < groupVo.Visitors.Count && !groupVo.Bus.LeaveActors.Contains(actor.Id))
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
        VisitorActor actor = m_Actor as VisitorActor;
        Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.VisitorVo.Hotel).Exit(actor.Id);
        VisitorGroupVo groupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(actor.VisitorVo.Hotel);
        Singleton<MapManager>.Instance.GetActor<VisitorBusActor>(groupVo.Bus.Id).EntryToLeave(actor.Id);
        Complete();
    }
}
