/// <summary>
/// Turns RiskerModel's AnyFirendDie event into a buff update: each event dispatches
/// BuffUpdateType.Update with no arguments and ignores the event's own payload. Adding and removing
/// use the same handler, so the listener can be detached.
/// </summary>
public class AnyFriendDieBuffEventParser : BuffEventParser
{
    protected override void AddEventListener()
    {
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.AnyFirendDie, EventHandler);
    }

    protected override void RemoveEventListener()
    {
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.AnyFirendDie, EventHandler);
    }

    protected override void EventHandler(object target, object args)
    {
        DispatchEvent(BuffUpdateType.Update, null);
    }
}
