/*
 * Base for stages that load a Unity scene asynchronously. Enter starts the load and registers the
 * stage for per-frame updates. OnUpdate passes the load progress to the subclass until the load is
 * done. A subclass then calls LoadCompleteHandler, which unregisters the stage and runs the
 * caller's callback a single time.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary> 场景基类 </summary>
public abstract class BaseStage : IStage, IUpdate, IMonoHandler
{
    protected System.Action m_Callback;
    protected bool m_IsLoaded;
    protected AsyncOperation m_AsyncOperation;

    public bool IsLoaded
    {
        get
        {
            return m_IsLoaded;
        }
    }

    public virtual void Enter(string name, System.Action callback)
    {
        m_Callback = callback;
        // The scene loaded is the one whose name equals the name argument.
        m_AsyncOperation = SceneManager.LoadSceneAsync(name);
        Singleton<UpdateManager>.Instance.AddHandler(this);
    }

    public virtual void OnUpdate(float deltaTime)
    {
        // Progress is forwarded only while the scene is loading. Once isDone sets m_IsLoaded, base
        // updates stop reporting.
        if (!m_IsLoaded)
        {
            if (m_AsyncOperation == null)
            {
                return;
            }
            ProgressHandlr(m_AsyncOperation.progress);
            if (m_AsyncOperation.isDone)
            {
                m_IsLoaded = true;
                m_AsyncOperation = null;
            }
        }
    }
    protected abstract void ProgressHandlr(float progress);
    //带入场景加载完成通知。
    protected virtual void LoadCompleteHandler()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        if (m_Callback != null)
        {
            // The callback field is cleared before it is invoked, so a repeated call or a call
            // from inside the callback cannot run it twice.
            var tmp = m_Callback;
            m_Callback = null;
            tmp.Invoke();
        }
    }

    public virtual void Exit()
    {
        m_IsLoaded = false;
        m_AsyncOperation = null;
        // Releases assets that nothing references any longer once the stage is left.
        Resources.UnloadUnusedAssets();
    }
}
