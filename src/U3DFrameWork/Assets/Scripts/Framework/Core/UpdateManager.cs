/*
 * Dispatches per-frame callbacks from one place to registered handlers, with separate lists for
 * update, forced update, late update, forced late update and gizmo drawing. Each list is walked
 * from its end, and a parallel "called" list records the handlers already run in the current pass.
 * When a handler is removed during a pass, the walk stops and restarts from the end, skipping
 * handlers already called, so each handler still registered runs once. Forced lists run before
 * their normal counterparts and ignore Pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;//unity自带的场景系统

/// <summary>
/// 监听更新管理器类
/// 统一管理需要监听更新的方法
/// 这样能够解决mono过多导致的性能问题
/// </summary>
public class UpdateManager : Singleton<UpdateManager>
{
    //普通更新
    private List<IUpdate> m_UpdateList = new List<IUpdate>(256);
    //更新时添加或移除同时处理，解决在更新过程中添加移除元素导致数组越界
    private List<IUpdate> m_UpdateCalledList = new List<IUpdate>(256);
    /// <summary>
    /// Set by RemoveHandler(IUpdate) and reset at the start of each pass. If it is true after a
    /// handler call, the current walk stops and restarts.
    /// </summary>
    private bool m_IsUpdateRemove = false;

    //强制更新
    private List<IForceUpdate> m_ForceUpdateList = new List<IForceUpdate>(32);
    private List<IForceUpdate> m_ForceUpdateCalledList = new List<IForceUpdate>(32);
    private bool m_IsForceUpdateRemove = false;
    //延后更新
    private List<ILateUpdate> m_LateUpdateList = new List<ILateUpdate>(256);
    private List<ILateUpdate> m_LateUpdateCalledList = new List<ILateUpdate>(256);
    private bool m_IsLateUpdateRemove = false;
    //强制延后更新
    private List<IForceLateUpdate> m_ForceLateUpdateList = new List<IForceLateUpdate>(32);
    private List<IForceLateUpdate> m_ForceLateUpdateCalledList = new List<IForceLateUpdate>(32);
    private bool m_IsForceLateUpdateRemove = false;
    //绘制Guzmos监听
    private List<IDrawGizmos> m_DrawGizmosList = new List<IDrawGizmos>(256);
    private List<IDrawGizmos> m_DrawGizmosCalledList = new List<IDrawGizmos>(256);
    private bool m_IsDrawGizmosRemove = false;

    /// <summary>
    /// Cleared by Pause. Only the normal update and late-update lists check it.
    /// </summary>
    private bool m_IsRunning = true;
    /// <summary>
    /// 更新
    /// 每帧触发一次
    /// </summary>
    /// <param name="deltaTime">每帧间隔时间</param>
    public void OnUpdate(float deltaTime)
    {
        // The called list is empty only at the start of a top-level pass, so forced updates run
        // once per frame and not again when a removal restarts the walk.
        if (m_UpdateCalledList.Count == 0)
            OnForceUpdate(deltaTime);
        // Forced handlers have already run at this point, so pausing suspends only the normal
        // list.
        if (!m_IsRunning)
        {
            return;
        }
        m_IsUpdateRemove = false;
        // Handlers added during the pass land beyond the starting index, so they are not called
        // this pass unless a removal triggers a restart.
        for (var i = m_UpdateList.Count - 1; i >= 0; i--)
        {
            var handler = m_UpdateList[i];
            if (m_UpdateCalledList.Contains(handler))
            {
                // 这种情况下很可能触发过循环，此时被回调过的方法v将不再被回调(注意这里的写法，方便大家以后在数组循环遍历时防止循环调用)
                continue;
            }

            // The handler is recorded before it runs, so the restart that follows a removal skips
            // it. A null entry is recorded but not called.
            m_UpdateCalledList.Add(handler);
            if (handler != null)
            {
                handler.OnUpdate(deltaTime);
            }

            // Example: with [A, B, C], C runs, then B removes A. The flag breaks the walk, and the
            // restart finds B and C already called, so the pass ends with each run once.
            if (m_IsUpdateRemove)
            {
                break;
            }
        }

        if (m_IsUpdateRemove)
        {
            // The recursive call keeps the called list. Only the final pass, the one without a
            // removal, clears it.
            OnUpdate(deltaTime);
            return;//重新遍历一次
        }

        // Clearing the list readies it for the next frame and re-enables the forced call at the
        // top.
        m_UpdateCalledList.Clear();
    }

    /// <summary>
    /// Uses the same restart scheme as OnUpdate over the forced list, with no pause check, and
    /// calls the handlers' OnUpdate.
    /// </summary>
    public void OnForceUpdate(float deltaTime)
    {
        m_IsForceUpdateRemove = false;
        for (var i = m_ForceUpdateList.Count - 1; i >= 0; i--)
        {
            var handler = m_ForceUpdateList[i];
            if (m_ForceUpdateCalledList.Contains(handler))
            {
                // 这种情况下很可能触发过循环，此时被回调过的方法v将不再被回调(注意这里的写法，方便大家以后在数组循环遍历时防止循环调用)
                continue;
            }

            m_ForceUpdateCalledList.Add(handler);
            if (handler != null)
            {
                handler.OnUpdate(deltaTime);
            }

            if (m_IsForceUpdateRemove)
            {
                break;
            }
        }

        if (m_IsForceUpdateRemove)
        {
            OnForceUpdate(deltaTime);
            return;//重新遍历一次
        }

        m_ForceUpdateCalledList.Clear();
    }

    /// <summary>
    /// 延后更新
    /// 所有更新方法结束后被触发
    /// </summary>
    /// <param name="deltaTime"></param>
    public void OnLateUpdate(float deltaTime)
    {
        // As in OnUpdate, forced late handlers run once per frame, before the normal ones and
        // regardless of pause.
        if (m_LateUpdateCalledList.Count == 0)
            OnForceLateUpdate(deltaTime);
        if (!m_IsRunning)
        {
            return;
        }
        m_IsLateUpdateRemove = false;
        for (var i = m_LateUpdateList.Count - 1; i >= 0; i--)
        {
            var handler = m_LateUpdateList[i];
            if (m_LateUpdateCalledList.Contains(handler))
            {
                // 这种情况下很可能触发过循环，此时被回调过的方法将不再被回调(注意这里的写法，方便大家以后在数组循环遍历时防止循环调用)
                continue;
            }

            m_LateUpdateCalledList.Add(handler);

            if (handler != null)
            {
                handler.OnLateUpdate(deltaTime);
            }

            if (m_IsLateUpdateRemove)
            {
                break;
            }
        }

        if (m_IsLateUpdateRemove)
        {
            OnLateUpdate(deltaTime);
            return;//重新遍历一次
        }

        m_LateUpdateCalledList.Clear();
    }

    public void OnForceLateUpdate(float deltaTime)
    {
        m_IsForceLateUpdateRemove = false;
        for (var i = m_ForceLateUpdateList.Count - 1; i >= 0; i--)
        {
            var handler = m_ForceLateUpdateList[i];
            if (m_ForceLateUpdateCalledList.Contains(handler))
            {
                // 这种情况下很可能触发过循环，此时被回调过的方法将不再被回调(注意这里的写法，方便大家以后在数组循环遍历时防止循环调用)
                continue;
            }

            m_ForceLateUpdateCalledList.Add(handler);

            if (handler != null)
            {
                handler.OnLateUpdate(deltaTime);
            }

            if (m_IsForceLateUpdateRemove)
            {
                break;
            }
        }

        if (m_IsForceLateUpdateRemove)
        {
            OnForceLateUpdate(deltaTime);
            return;//重新遍历一次
        }

        m_ForceLateUpdateCalledList.Clear();
    }

    /// <summary>
    /// 绘制Gizmos监听
    /// 在Scene视图中选中触发
    /// </summary>
    public void OnDrawGizmos()
    {
        // Gizmo handlers follow the same restart scheme but have no forced list and ignore Pause.
        m_IsDrawGizmosRemove = false;
        for (var i = m_DrawGizmosList.Count - 1; i >= 0; i--)
        {
            var handler = m_DrawGizmosList[i];
            if (m_DrawGizmosCalledList.Contains(handler))
            {
                // 这种情况下很可能触发过循环，此时被回调过的方法将不再被回调(注意这里的写法，方便大家以后在数组循环遍历时防止循环调用)
                continue;
            }

            m_DrawGizmosCalledList.Add(handler);

            if (handler != null)
            {
                handler.OnDrawGizmos();
            }

            if (m_IsDrawGizmosRemove)
            {
                break;
            }
        }

        if (m_IsDrawGizmosRemove)
        {
            OnDrawGizmos();
            return;//重新遍历一次
        }

        m_DrawGizmosCalledList.Clear();
    }

    /// <summary>
    /// 添加监听更新方法
    /// </summary>
    /// <param name="handler">需要添加的监听类</param>
    public void AddHandler(IMonoHandler handler)
    {
        // The checks are independent, so an object that implements several interfaces is
        // registered in each matching list.
        if (handler is IUpdate)
        {
            AddHandler((IUpdate)handler);
        }
        if (handler is IForceUpdate)
        {
            AddHandler((IForceUpdate)handler);
        }
        if (handler is ILateUpdate)
        {
            AddHandler((ILateUpdate)handler);
        }
        if (handler is IForceLateUpdate)
        {
            AddHandler((IForceLateUpdate)handler);
        }
        if (handler is IDrawGizmos)
        {
            AddHandler((IDrawGizmos)handler);
        }
    }

    private void AddHandler(IUpdate handler)
    {
        // Duplicates are ignored, so a handler appears at most once per list and runs at most once
        // per pass.
        if (m_UpdateList.Contains(handler))
        {
            return;
        }

        m_UpdateList.Add(handler);
    }

    private void AddHandler(IForceUpdate handler)
    {
        if (m_ForceUpdateList.Contains(handler))
        {
            return;
        }

        m_ForceUpdateList.Add(handler);
    }

    private void AddHandler(ILateUpdate handler)
    {
        if (m_LateUpdateList.Contains(handler))
        {
            return;
        }

        m_LateUpdateList.Add(handler);
    }

    private void AddHandler(IForceLateUpdate handler)
    {
        if (m_ForceLateUpdateList.Contains(handler))
        {
            return;
        }

        m_ForceLateUpdateList.Add(handler);
    }

    private void AddHandler(IDrawGizmos handler)
    {
        if (m_DrawGizmosList.Contains(handler))
        {
            return;
        }

        m_DrawGizmosList.Add(handler);
    }

    /// <summary>
    /// 移除监听更新方法
    /// </summary>
    /// <param name="handler">需要移除监听的类</param>
    public void RemoveHandler(IMonoHandler handler)
    {
        // Removing from each matching list also marks that list's pass for a restart if the pass
        // is running.
        if (handler is IUpdate)
        {
            RemoveHandler((IUpdate)handler);
        }
        if (handler is IForceUpdate)
        {
            RemoveHandler((IForceUpdate)handler);
        }
        if (handler is ILateUpdate)
        {
            RemoveHandler((ILateUpdate)handler);
        }
        if (handler is IForceLateUpdate)
        {
            RemoveHandler((IForceLateUpdate)handler);
        }
        if (handler is IDrawGizmos)
        {
            RemoveHandler((IDrawGizmos)handler);
        }
    }

    private void RemoveHandler(IUpdate handler)
    {
        // The flag is set only when something was actually removed, so removing an absent handler
        // leaves a running pass undisturbed.
        if (!m_UpdateList.Contains(handler))
        {
            return;
        }

        m_UpdateList.Remove(handler);

        // If this happens outside a pass, the flag is simply reset when the next pass starts.
        m_IsUpdateRemove = true;
    }

    private void RemoveHandler(IForceUpdate handler)
    {
        if (!m_ForceUpdateList.Contains(handler))
        {
            return;
        }

        m_ForceUpdateList.Remove(handler);

        m_IsForceUpdateRemove = true;
    }

    private void RemoveHandler(ILateUpdate handler)
    {
        if (!m_LateUpdateList.Contains(handler))
        {
            return;
        }

        m_LateUpdateList.Remove(handler);

        m_IsLateUpdateRemove = true;
    }

    private void RemoveHandler(IForceLateUpdate handler)
    {
        if (!m_ForceLateUpdateList.Contains(handler))
        {
            return;
        }

        m_ForceLateUpdateList.Remove(handler);

        m_IsForceLateUpdateRemove = true;
    }

    private void RemoveHandler(IDrawGizmos handler)
    {
        if (!m_DrawGizmosList.Contains(handler))
        {
            return;
        }

        m_DrawGizmosList.Remove(handler);

        m_IsDrawGizmosRemove = true;
    }
    /// <summary>
    /// 是否存在Update回调监听
    /// </summary>
    /// <param name="handler">回调的类</param>
    /// <returns>true or false</returns>
    public bool HasHandler(IUpdate handler)
    {
        return m_UpdateList.Contains(handler);
    }

    /// <summary>
    /// 是否存在LateUpdate回调监听
    /// </summary>
    /// <param name="handler">回调的类</param>
    /// <returns>true or false</returns>
    public bool HasHandler(ILateUpdate handler)
    {
        return m_LateUpdateList.Contains(handler);
    }

    /// <summary>
    /// 是否存在DrawGizmos回调监听
    /// </summary>
    /// <param name="handler">回调的类</param>
    /// <returns>true or false</returns>
    public bool HasHandler(IDrawGizmos handler)
    {
        return m_DrawGizmosList.Contains(handler);
    }

    /// <summary>
    /// Pausing stops the normal update and late-update handlers. Forced and gizmo handlers keep
    /// running.
    /// </summary>
    public void Pause()
    {
        m_IsRunning = false;
    }
    public void Resume()
    {
        m_IsRunning = true;
    }
}
