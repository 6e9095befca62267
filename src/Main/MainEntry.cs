/*
 * Startup component for the game. It keeps the screen awake, drives UpdateManager's update, late
 * update and gizmo passes from Unity's callbacks, and runs a start sequence once the plugin loader
 * is ready. The sequence initialises the stage, UI and HUD managers with this object as root,
 * loads local data, waits half a second, switches to the Login stage and then destroys the start
 * image.
 */
using UnityEngine;

/// <summary>
/// 游戏代码启动类，负责启动逻辑
/// </summary>
public class MainEntry : MonoBehaviour
{
    private bool m_IsInit;

    /// <summary>
    /// 启动画面图片
    /// </summary>
    [SerializeField]
    public GameObject m_StartImageGo;

    private void Awake()
    {
        m_IsInit = false;

        // Stops the device from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Start()
    {
        // StartLogic runs only when PluginsLoaderManager calls it back, not directly from Start.
        Singleton<PluginsLoaderManager>.Instance.Start(StartLogic);
    }

    private void Update()
    {
        Singleton<UpdateManager>.Instance.OnUpdate(Time.deltaTime);
    }

    private void LateUpdate()
    {
        Singleton<UpdateManager>.Instance.OnLateUpdate(Time.deltaTime);
    }

    private void OnDrawGizmos()
    {
        Singleton<UpdateManager>.Instance.OnDrawGizmos();
    }

    private void OnApplicationFocus(bool hasFocus)
    {

    }

    private void OnApplicationPause(bool pauseStatus)
    {

    }

    private void OnApplicationQuit()
    {

    }

    private void StartLogic()
    {
        // Guards against a second call, so the managers are initialised only once.
        if (m_IsInit)
        {
            return;
        }
        m_IsInit = true;
        Singleton<StageManager>.Instance.Init();
        // UIManager and HUDManager look up UIRoot, UICamera and HUDRoot as children of this
        // object, so those nodes must sit under it.
        Singleton<UIManager>.Instance.Init(this.gameObject.transform);
        Singleton<HUDManager>.Instance.Init(this.gameObject.transform);
        // When local data is already loaded, no load callback runs, so the switch to the Login
        // stage does not happen from here.
        if (!Singleton<LocalDataMgr>.Instance.HasInited)
        {
            Singleton<LocalDataMgr>.Instance.Load(LocalDataLoadComplete);
        }
    }

    private void LocalDataLoadComplete()
    {
        Singleton<TimerHeap>.Instance.CallLater(0.5f, ToLoginStageHanlder);
    }

    private void ToLoginStageHanlder()
    {
        Singleton<StageManager>.Instance.ChangeStage(StageType.Login, ChangeStageCallback);
    }

    private void ChangeStageCallback()
    {
        //删除Start界面
        if (m_StartImageGo != null)
        {
            // Removed only after the Login stage has finished changing, so the start image covers
            // the screen until then.
            DestroyImmediate(m_StartImageGo);
            m_StartImageGo = null;
        }
    }
}
