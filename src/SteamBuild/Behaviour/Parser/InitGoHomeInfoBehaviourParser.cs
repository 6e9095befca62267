/// <summary>
/// Sends a resident home. IsValid accepts only when the resident has a home id above 0 that still
/// exists in the build model and is not the building it is already inside, and it stores that home
/// as the destination on the first success. Execute completes if the stored building still exists
/// and breaks off otherwise.
/// </summary>
public class InitGoHomeInfoBehaviourParser : BaseActorBehaviourParser
{
    public override bool IsValid()
    {
        long homeId = this.GetActor<ResidentActor>().Home;
        if (homeId > 0 && Model<BuildModel, BuildModelEventType>.Instance.HasBuild(homeId) && !this.GetActor<ResidentActor>().EntryBuildId.Equals(homeId))
        {
            if (!m_Vo.IsInit)
            {
                m_Vo.ToBuildId = homeId;
                m_Vo.IsInit = true;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void Execute()
    {
        if (m_IsExecuting)
            return;
        base.Execute();

        if (m_Vo.ToBuildId > 0 && Model<BuildModel, BuildModelEventType>.Instance.HasBuild(m_Vo.ToBuildId))
        {
            Complete();
        }
        else
        {
            BreakOff();
        }
    }
}
