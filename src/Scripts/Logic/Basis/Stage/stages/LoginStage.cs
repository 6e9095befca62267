/*
 * Stage for the login scene. It starts the scene load and, if needed, the local data load, then
 * opens SceneLoadingPanel with this object as its progress source and starts the opening music.
 * Once both loads are done it reports full progress. ResCompleteHandler then swaps the loading
 * panel for LoginPanel and finishes the stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 登录场景。 </summary>
public class LoginStage : BaseStage, IProgressHandler
{
    private bool m_IsLocalDataPrepare;

    #region IProgressHandler
    public float Progress
    {
        get;
        set;
    }
    #endregion

    public override void Enter(string name, System.Action callback)
    {
        base.Enter(name, callback);
        //(遮罩界面)开启加载界面。
        var loadingPanelArg = new SceneLoadingPanel.LoadingPanelArgs(this, ResCompleteHandler);
        if (!Singleton<LocalDataMgr>.Instance.HasInited)
        {
            m_IsLocalDataPrepare = false;
            Singleton<LocalDataMgr>.Instance.Load(LocalDataLoadCompleteHandler);
        }
        else
        {
            m_IsLocalDataPrepare = true;
        }
        UIManager.Instance.Open(typeof(SceneLoadingPanel), LayerType.Loading, loadingPanelArg);
        AudioManager.Instance.PlayBgm("OpBgm");
    }

    private void LocalDataLoadCompleteHandler()
    {
        m_IsLocalDataPrepare = true;
    }
    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        // Unlike the game map stage, this stage does not wait for the PreloadManager.
        if (m_IsLocalDataPrepare && m_IsLoaded)
        {
            ProgressHandlr(1);
        }
    }

    protected override void ProgressHandlr(float progress)
    {
        // While the local data is still loading, progress is capped at 90%. Example: a scene
        // progress of 1 is shown as 0.9.
        if (!m_IsLocalDataPrepare)
        {
            // 进度调整，除去本地数据加载的进度
            progress *= 0.9f;
        }
        Progress = progress;
    }
    private void ResCompleteHandler()
    {
        UIManager.Instance.Close(typeof(SceneLoadingPanel), false);
        // LoginPanel opens before LoadCompleteHandler, so it is already open when the callback
        // passed to Enter runs.
        UIManager.Instance.Open(typeof(LoginPanel), LayerType.FullScreen);
        LoadCompleteHandler();
    }
    public override void Exit()
    {
        UIManager.Instance.CanelAllOpening();
        UIManager.Instance.CloseAll(false);
        base.Exit();
    }
}
