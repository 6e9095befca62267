/*
 * Schedules one-shot, repeating and forced timers on one TimerHeap, then drives it through its
 * forced and normal update interfaces. It checks the firing order, that cancelled and removed
 * timers are skipped, and how far Timestamp advances.
 */
using System.Collections.Generic;
using Xunit;

public class TimerHeapTests
{
    [Fact]
    public void TimersFireInDueOrderAndCancelledOrPausedOnesDoNot()
    {
        var timers = new TimerHeap();
        var calls = new List<string>();
        timers.CallLater(2f, () => calls.Add("late"));
        timers.CallLater(1f, () => calls.Add("first"));
        timers.CallLater(1f, () => calls.Add("second"));
        uint cancelled = timers.CallLater(1.5f, () => calls.Add("cancelled"));
        uint repeat = timers.AddTimer(1f, () => calls.Add("tick"));
        timers.CallLaterForce(0.5f, () => calls.Add("force"));
        // The timer is cancelled before any update runs, so the 1.5-second callback must never
        // appear.
        timers.RemoveTimer(cancelled);

        // a paused game only runs forced updates: game time stands still
        ((IForceUpdate)timers).OnUpdate(1f);
        Assert.Equal(new[] { "force" }, calls);
        Assert.Equal(0f, timers.Timestamp);

        ((IUpdate)timers).OnUpdate(1f);
        ((IUpdate)timers).OnUpdate(1f);
        timers.RemoveTimer(repeat);
        ((IUpdate)timers).OnUpdate(1f);

        // Traced: the forced update fires only the 0.5 s timer. At t=1, the two 1 s calls fire in
        // the order they were added, then the first repeat. At t=2, "late" fires before the second
        // repeat. At t=3 nothing fires, because the repeat is gone.
        Assert.Equal(new[] { "force", "first", "second", "tick", "late", "tick" }, calls);
        Assert.Equal(3f, timers.Timestamp);
    }
}
