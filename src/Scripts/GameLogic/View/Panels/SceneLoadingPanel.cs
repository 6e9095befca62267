/*
 * Shows a loading bar that advances smoothly while an external progress source runs, then fires a
 * completion callback. Open takes a LoadingPanelArgs, resets the state and registers with
 * UpdateManager. Each OnUpdate moves the displayed progress. Once the bar hits 100% and a short
 * delay passes, the next update unregisters the panel and calls the callback. The sprite renderers
 * and the info canvas are kept just above the panel's layer order whenever the sort changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景加载界面
/// </summary>
public class SceneLoadingPanel : Panel, IUpdate
{
    /// <summary>
    /// 场景加载界面使用的参数
    /// </summary>
    public class LoadingPanelArgs
    {
        /// <summary>
        /// 异步加载场景的操作对象
        /// </summary>
        public IProgressHandler ProgressHandler { get; set; }
        /// <summary>
        /// 加载完成后的回调
        /// </summary>
        public Action Callback { get; set; }

        public LoadingPanelArgs(IProgressHandler progressHandler, Action callback)
        {
            ProgressHandler = progressHandler;
            Callback = callback;
        }
    }

    private IProgressHandler m_ProgressHandler;
    private Action m_Callback;
    private float m_LoadingTime;
    private float m_CompleteDelayTime;
    /// <summary>
    /// 假装加载的加速度
    /// </summary>
    const float FakerSpeed = 0.3f;
    /// <summary>
    /// 假装加载的最小时间
    /// </summary>
    const float MinLoadTime = 1f;
    /// <summary>
    /// 加载完成后显示的延时时间
    /// </summary>
    const float CompleteDelayTime = 0.5f;
    /// <summary>
    /// 当前的总进度
    /// </summary>
    float m_Progress;
    /// <summary>
    /// 是否已经完成了加载
    /// </summary>
    bool m_IsComplete;
    /// <summary>
    /// 进度条UI
    /// </summary>
    Slider m_Slider;
    /// <summary>
    /// 信息UI
    /// </summary>
    Canvas m_InfosCanvas;
    /// <summary>
    /// 进度文本
    /// </summary>
    Text m_ProgressText;

    /// <summary>
    /// 界面上的精灵对象
    /// </summary>
    SpriteRenderer[] m_Renders;
    
    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_Slider = opLogicBase.GetComponent<Slider>("Slider");
        m_InfosCanvas = opLogicBase.GetComponent<Canvas>("Infos");
        m_ProgressText = opLogicBase.GetComponent<Text>("ProgressText");
        m_Slider.gameObject.SetActive(true);
        if (m_Renders == null)
        {
            m_Renders = DisplayObject.transform.GetComponentsInChildren<SpriteRenderer>();
        }
    }

    public override void Open(object[] args = null)
    {
        if (args == null)
        {
            Singleton<LogMgr>.Instance.LogError("场景加载界面必须提供参数！");
        }

        m_IsComplete = false;
        // args[0] must be a LoadingPanelArgs. Its handler supplies the real progress, and its
        // callback runs after the bar completes.
        LoadingPanelArgs loadArgs = (LoadingPanelArgs)args[0];
        m_ProgressHandler = loadArgs.ProgressHandler;
        m_Callback = loadArgs.Callback;
        m_Progress = 0;
        // Counts down from MinLoadTime. The bar stays on the slow curve until this runs out and
        // the real progress reaches 1.
        m_LoadingTime = MinLoadTime;
        m_CompleteDelayTime = CompleteDelayTime;
        Singleton<UpdateManager>.Instance.AddHandler(this);
        SetSpriteSort(LayerSort + 1);
        base.Open(args);
    }

    protected override void SortUpdateHandler()
    {
        SetSpriteSort(LayerSort + 1);
        base.SortUpdateHandler();
    }

    void SetSpriteSort(int sortingOrder)
    {
        if (m_Renders != null)
        {
            for (int i = 0; i < m_Renders.Length; i++)
            {
                m_Renders[i].sortingOrder = sortingOrder;
            }
        }
        m_InfosCanvas.sortingLayerName = "UI";
        // The info canvas sits one order above the sprites so the text and slider draw over them.
        m_InfosCanvas.sortingOrder = sortingOrder + 1;
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_IsComplete)
        {
            Singleton<UpdateManager>.Instance.RemoveHandler(this);

            if (m_Callback != null)
            {
                // Cleared before the call so the callback runs once even if this branch is reached
                // again.
                var temp = m_Callback;
                m_Callback = null;
                temp();
            }
            return;
        }

        // Full speed is 0.85 of the bar per second, so filling from 0 takes about 1.2 s once
        // loading is done.
        float fakerSpeed = deltaTime * 0.85f;

        m_LoadingTime -= deltaTime;
        if (!(m_ProgressHandler.Progress >= 1f && m_LoadingTime < 0))
        {
            // While waiting, the speed eases toward 85%: step = deltaTime*(0.85-progress)*0.3,
            // capped at full speed. For example, at progress 0.25 and deltaTime 0.1 the step is
            // 0.1*0.6*0.3 = 0.018. The bar creeps toward 0.85 but does not reach it until loading
            // finishes.
            float toNeedSpeed = Mathf.Clamp(0.85f - m_Progress, 0f, 1f);
            fakerSpeed = Mathf.Clamp(deltaTime * (toNeedSpeed * FakerSpeed), 0f, fakerSpeed);
        }

        if (m_Progress < 1f)
        {
            m_Progress += fakerSpeed;
            m_Progress = Mathf.Clamp(m_Progress, 0f, 1f);

            // Rounded to the nearest percent, so 0.456 shows as 46%.
            m_ProgressText.text = Mathf.RoundToInt(m_Progress * 100f) + "%";
            m_Slider.value = m_Progress;
        }

        if (m_Progress >= 1f)
        {
            // The bar holds at 100% for CompleteDelayTime (0.5 s) before completion is flagged.
            // The callback then fires on the following update.
            m_CompleteDelayTime -= deltaTime;
            if (m_CompleteDelayTime < 0)
            {
                m_IsComplete = true;
            }
        }
    }
}
