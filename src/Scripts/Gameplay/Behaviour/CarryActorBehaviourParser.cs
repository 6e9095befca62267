/// <summary>
/// Picks up a fallen resident in one step. Execute succeeds only when the target id is positive,
/// the target exists, stands on the same iso tile as the carrier and still needs aid, and then it
/// completes at once. Otherwise it breaks off. The carrier must be a ResidentActor or the cast
/// throws.
/// </summary>
public class CarryActorBehaviourParser : BaseActorBehaviourParser {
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

        if (m_Vo.ToActorId>0)
        {
            var actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(m_Vo.ToActorId);
            if (actor != null)
            {
                if (m_Actor.IsoPosition.Equals(actor.IsoPosition) && Model<JobModel,BaseModelEvent>.Instance.IsNeedAid(actor.Id))
                {
                    ((ResidentActor) m_Actor).CarryActor(actor.Id);
                    Complete();
                    return;
                }
            }
        }
        
        BreakOff();
    }

   
    public override void Stop()
    {
        base.Stop();

    }

    public override void BreakOff()
    {

        base.BreakOff();
    }

    protected override void Complete()
    {

        base.Complete();
    }


}
