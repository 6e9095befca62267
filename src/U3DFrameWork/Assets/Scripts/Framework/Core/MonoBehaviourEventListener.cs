/*
 * Gives a MonoBehaviour the same event API by forwarding every call to an inner EventListener
 * created on first use. The inner listener is a DispatchProxy whose dispatcher is the component,
 * so handlers receive the component as sender rather than the inner listener.
 */
using System;
using UnityEngine;

/// <summary>
/// 带事件监听的MonoBehaviour
/// </summary>
public class MonoBehaviourEventListener<T> : MonoBehaviour, IEventListener<T>
{
    private EventListener<T> m_Listener;

    private EventListener<T> Listener
    {
        get
        {
            if (m_Listener == null)
            {
                m_Listener = new DispatchProxy(this);
            }
            return m_Listener;
        }
    }

    public void AddEventListener(T type, Action<IEventListener<T>, object> handler)
    {
        Listener.AddEventListener(type, handler);
    }

    public void RemoveEventListener(T type, Action<IEventListener<T>, object> handler)
    {
        Listener.RemoveEventListener(type, handler);
    }

    public void ClearEventListener()
    {
        Listener.ClearEventListener();
    }

    public void DispatchEvent(T type, object args = null)
    {
        Listener.DispatchEvent(type, args);
    }

    /// <summary>
    /// 以组件自身作为派发者
    /// </summary>
    private class DispatchProxy : EventListener<T>
    {
        public DispatchProxy(IEventListener<T> owner)
        {
            // Runs after the base constructor has set m_Dispatcher to the proxy itself, and
            // replaces it with the owning component.
            m_Dispatcher = owner;
        }
    }
}
