/*
 * Checks how an event source dispatches: each listener is called with the source itself as the
 * target, a listener that an earlier listener removes during the same dispatch is not called, and
 * after ClearEventListener no listener is called at all.
 */
using System.Collections.Generic;
using Xunit;

public class EventListenerTests
{
    [Fact]
    public void DispatchReachesListenersOfTheTypeAndSkipsThoseRemovedMeanwhile()
    {
        var source = new EventListener<BaseModelEvent>();
        var calls = new List<string>();
        // The delegate is kept in a variable so that the same instance can be removed and then
        // added again. In dispatch 2 the re-added delegate is removed again by the first listener
        // before its turn comes.
        System.Action<IEventListener<BaseModelEvent>, object> second = (target, args) => calls.Add("second:" + args);
        source.AddEventListener(BaseModelEvent.Update, (target, args) =>
        {
            Assert.Same(source, target);
            calls.Add("first:" + args);
            source.RemoveEventListener(BaseModelEvent.Update, second);
        });
        source.AddEventListener(BaseModelEvent.Update, second);

        source.DispatchEvent(BaseModelEvent.Update, 1);
        source.AddEventListener(BaseModelEvent.Update, second);
        source.DispatchEvent(BaseModelEvent.Update, 2);
        source.ClearEventListener();
        source.DispatchEvent(BaseModelEvent.Update, 3);

        Assert.Equal(new[] { "first:1", "first:2" }, calls);
    }
}
