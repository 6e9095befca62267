/// <summary>
/// Points a visitor bus that is not inside any building toward its hotel. The first IsValid call
/// that finds the hotel records it as the destination with path offset on. Every call returns true
/// while EntryBuildId is 0 or less, even if no hotel was found, and Execute simply completes.
/// </summary>
public class InitVisitorBusToHotelInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        if (m_Actor.EntryBuildId <= 0)
        {
            if (!m_Vo.IsInit)
            {
                VisitorBusActor visitorBus = m_Actor as VisitorBusActor;
                if (visitorBus != null)
                {
                    BuildProxy hotel = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(visitorBus.BusVo.Hotel);
                    if (hotel != null)
                    {
                        m_Vo.ToBuildId = hotel.Id;
                        m_Vo.IsPathOffset = true;
                        m_Vo.IsInit = true;
                    }
                }
            }
            return true;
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
