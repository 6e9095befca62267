/*
 * Marks a visitor as done shopping by setting its shopping count to the model's limit, then
 * completes in the same call; an actor that is not a visitor just completes.
 */
using UnityEngine;

public class SetShoppingEnoughBehaviourParser : BaseActorBehaviourParser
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
        var visitor = m_Actor as VisitorActor;
        if (visitor != null)
        {
            visitor.VisitorShoppingCount = Model<VisitorModel, VisitorModelEventType>.Instance.VisitorShoppingLimit;
        }
        Complete();
    }
}
