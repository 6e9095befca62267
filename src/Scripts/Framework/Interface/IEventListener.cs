using System;

/// <summary>
/// Each handler receives the dispatching listener and the args object. DispatchEvent sends null
/// when no args are given.
/// </summary>
public interface IEventListener<T>
{
    /// <summary>
    /// 添加事件监听
    /// </summary>
    void AddEventListener(T type, Action<IEventListener<T>, object> handler);

    /// <summary>
    /// 移除事件监听
    /// </summary>
    void RemoveEventListener(T type, Action<IEventListener<T>, object> handler);

    /// <summary>
    /// 清空事件监听
    /// </summary>
    void ClearEventListener();

    /// <summary>
    /// 派发事件
    /// </summary>
    void DispatchEvent(T type, object args = null);
}
