/*
 * Drives UpdateManager directly with recording handlers. The tests check how many times handlers
 * are called and in what order, what happens when handlers are removed in the middle of a frame,
 * and pausing, during which only IForceUpdate handlers still run.
 */
using System.Collections.Generic;
using Xunit;

public class UpdateManagerTests
{
    /// <summary>
    /// Records each update and late update into a shared list, with the delta time included.
    /// </summary>
    private class Handler : IUpdate, ILateUpdate
    {
        public readonly List<string> Calls;
        public readonly string Name;
        /// <summary>
        /// OnCalled runs after the update is recorded, so a handler can change the manager in the
        /// middle of a frame.
        /// </summary>
        public System.Action OnCalled;

        public Handler(string name, List<string> calls)
        {
            Name = name;
            Calls = calls;
        }

        public void OnUpdate(float deltaTime)
        {
            Calls.Add(Name + ":" + deltaTime);
            OnCalled?.Invoke();
        }

        public void OnLateUpdate(float deltaTime) { Calls.Add(Name + ":late"); }
    }

    private class ForcedHandler : IForceUpdate
    {
        public int Count;

        public void OnUpdate(float deltaTime) { Count++; }
    }

    [Fact]
    public void AddedHandlersAreUpdatedEachFrameUntilRemoved()
    {
        var manager = new UpdateManager();
        var calls = new List<string>();
        var handler = new Handler("a", calls);
        manager.AddHandler(handler);
        // The same handler is added twice, but it still receives only one call per frame.
        manager.AddHandler(handler);

        manager.OnUpdate(0.5f);
        manager.OnLateUpdate(0.5f);
        manager.OnUpdate(0.25f);
        manager.RemoveHandler(handler);
        manager.OnUpdate(0.25f);
        manager.OnLateUpdate(0.25f);

        Assert.Equal(new[] { "a:0.5", "a:late", "a:0.25" }, calls);
        // The cast selects the IUpdate overload of HasHandler.
        Assert.False(manager.HasHandler((IUpdate)handler));
    }

    [Fact]
    public void RemovingAHandlerDuringTheFrameCallsEveryOtherHandlerOnce()
    {
        var manager = new UpdateManager();
        var calls = new List<string>();
        var first = new Handler("first", calls);
        var second = new Handler("second", calls);
        var third = new Handler("third", calls);
        manager.AddHandler(first);
        manager.AddHandler(second);
        manager.AddHandler(third);
        var forced = new ForcedHandler();
        manager.AddHandler(forced);
        // handlers run last added first: third removes second before it runs
        third.OnCalled = () => manager.RemoveHandler(second);
        first.OnCalled = () => manager.RemoveHandler(third);

        manager.OnUpdate(1f);

        // Third runs first and removes second, so second is skipped. First then removes third,
        // which has already run. The forced handler runs once either way.
        Assert.Equal(new[] { "third:1", "first:1" }, calls);
        Assert.Equal(1, forced.Count);
        calls.Clear();
        manager.OnUpdate(1f);
        Assert.Equal(new[] { "first:1" }, calls);
    }

    [Fact]
    public void PauseStopsHandlersWhileForcedUpdatesStillRun()
    {
        var manager = new UpdateManager();
        var calls = new List<string>();
        var forced = new ForcedHandler();
        manager.AddHandler(new Handler("a", calls));
        manager.AddHandler(forced);

        // While paused, normal and late updates call nothing, but forced handlers still count each
        // frame.
        manager.Pause();
        manager.OnUpdate(1f);
        manager.OnLateUpdate(1f);
        Assert.Empty(calls);
        Assert.Equal(1, forced.Count);

        manager.Resume();
        manager.OnUpdate(1f);
        Assert.Equal(new[] { "a:1" }, calls);
        Assert.Equal(2, forced.Count);
    }
}
