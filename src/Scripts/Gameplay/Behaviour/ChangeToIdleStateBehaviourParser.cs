/// <summary>
/// Completes immediately on Execute. Complete writes the default idea state for the actor's type
/// into the shared behaviour data.
/// </summary>
public class ChangeToIdleStateBehaviourParser : BaseActorBehaviourParser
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


        Complete();
	}

	protected override void Complete()
	{
        m_Vo.IdeaStateType = Singleton<IdeaManager>.Instance.GetDefaultIdeaState(m_Actor.ActorType);

		base.Complete();
	}
}
