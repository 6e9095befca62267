/*
 * Dispatches events keyed by an event type: handlers are stored per key in registration order, and
 * DispatchEvent calls each one with the dispatcher and an argument object. Subclasses can replace
 * m_Dispatcher so handlers receive another object as sender, as MonoBehaviourEventListener does.
 * Dispatch works on a snapshot, so handlers may add or remove listeners while it runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件监听基类
/// 派发过程中被移除的监听不再被回调
/// </summary>
public class EventListener<T> : IEventListener<T>
{
    private Dictionary<T, List<Action<IEventListener<T>, object>>> m_HandlerStore = new Dictionary<T, List<Action<IEventListener<T>, object>>>();

    /// <summary>
    /// 事件的派发者，默认为自身
    /// </summary>
    protected IEventListener<T> m_Dispatcher;

    public EventListener()
    {
        m_Dispatcher = this;
    }

    public void AddEventListener(T type, Action<IEventListener<T>, object> handler)
    {
        List<Action<IEventListener<T>, object>> handlers;
        if (!m_HandlerStore.TryGetValue(type, out handlers))
        {
            handlers = new List<Action<IEventListener<T>, object>>();
            m_HandlerStore.Add(type, handlers);
        }
        // Adding the same delegate twice for one key is ignored, so it is called once per
        // dispatch.
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void RemoveEventListener(T type, Action<IEventListener<T>, object> handler)
    {
        List<Action<IEventListener<T>, object>> handlers;
        if (m_HandlerStore.TryGetValue(type, out handlers))
        {
            // Removing an unknown handler or key does nothing; a key's list stays in the store
            // even when it is empty.
            handlers.Remove(handler);
        }
    }

    public void ClearEventListener()
    {
        m_HandlerStore.Clear();
    }

    public void DispatchEvent(T type, object args = null)
    {
        List<Action<IEventListener<T>, object>> handlers;
        if (!m_HandlerStore.TryGetValue(type, out handlers) || handlers.Count <= 0)
        {
            return;
        }
        // Works on a snapshot, so handlers added during this dispatch are first called on the next
        // one.
        var calls = handlers.ToArray();
        for (int i = 0; i < calls.Length; i++)
        {
            //回调过程中可能移除了后面的监听
            if (handlers.Contains(calls[i]))
            {
                calls[i](m_Dispatcher, args);
            }
        }
    }
}
