/*
 * Wraps a UI prefab instance and drives its open and close lifecycle. Opening shows the object,
 * calls the AddEvent hook and, when an enabled IUIAnimation is bound, plays the open animation
 * with IsPlayingUIAnimation set until its callback runs. Closing goes through PlayCloseAnimation,
 * which runs the real Close once the close animation ends, or at once if there is none. Sub panels
 * attached with AddSubPanel belong to the panel and are disposed with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面基类
/// UIManager按类型创建实例，Init时实例化同名预制体并通过opLogicBase查找子物体
/// 打开时显示并添加事件，关闭时(播放完关闭动画后)移除事件并隐藏，销毁时释放显示物体
/// </summary>
public abstract class Panel : IPanel
{
    protected OPLogicBase opLogicBase;
    protected bool boInit;

    private GameObject m_DisplayObject;
    private int m_LayerSort;
    private IUIAnimation m_Animation;
    private bool m_IsCloseDestroy;
    private List<SubPanel> m_SubPanels = new List<SubPanel>();

    public GameObject DisplayObject
    {
        get { return m_DisplayObject; }
        set { m_DisplayObject = value; }
    }

    public bool IsInit { get; set; }

    public bool IsPlayingUIAnimation { get; set; }

    /// <summary>
    /// 游戏时间是否因此界面暂停
    /// </summary>
    public virtual bool IsPauseTime
    {
        get { return false; }
    }

    /// <summary>
    /// 排序层名
    /// </summary>
    public virtual string SortLayerName
    {
        get { return "UI"; }
    }

    /// <summary>
    /// 层级，设置时更新界面画布的排序
    /// </summary>
    public int LayerSort
    {
        get { return m_LayerSort; }
        set
        {
            m_LayerSort = value;
            // Before Init or after Dispose opLogicBase is null, so only the value is stored;
            // SortUpdateHandler still runs.
            Canvas canvas = opLogicBase != null ? opLogicBase.GetRootCanvas() : null;
            if (canvas != null)
            {
                canvas.sortingLayerName = SortLayerName;
                canvas.sortingOrder = value;
            }
            SortUpdateHandler();
        }
    }

    public virtual void Init(Type uiType)
    {
        InitBase();
    }

    /// <summary>
    /// 实例化界面预制体
    /// </summary>
    protected void InitBase()
    {
        GameObject go = UnityEngine.Object.Instantiate(UIManager.Instance.GetPrefab(GetType())) as GameObject;
        // Renaming drops the "(Clone)" suffix that Unity adds, so the object carries the prefab
        // name, which by default is the class name.
        go.name = GetPrefabName();
        m_DisplayObject = go;
        opLogicBase = new OPLogicBase();
        opLogicBase.SetPanelRoot(go);
        opLogicBase.InitComponentCache();
        IsInit = true;
    }

    public void BindAnimation(IUIAnimation animation)
    {
        m_Animation = animation;
    }

    /// <summary>
    /// 重置显示物体的层(UI层)
    /// </summary>
    public virtual void ResetLayout()
    {
        GameObjectUtils.SetAllChildLayer(m_DisplayObject, (int)LayerEnum.UI);
    }

    public virtual void Open(object[] args = null)
    {
        Show();
        AddEvent();
        // A bound but disabled animation is skipped, leaving the panel shown with no animation
        // flag set.
        if (m_Animation != null && m_Animation.Enabled)
        {
            IsPlayingUIAnimation = true;
            m_Animation.DoOpen(OpenAnimationDoneHandler);
        }
    }

    private void OpenAnimationDoneHandler()
    {
        IsPlayingUIAnimation = false;
    }

    public virtual void Close(bool isDestroy)
    {
        // Events come off before the object is hidden or destroyed.
        RemoveEvent();
        Hide();
        if (isDestroy)
        {
            Dispose();
        }
    }

    public virtual void Show()
    {
        if (m_DisplayObject != null)
        {
            m_DisplayObject.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        if (m_DisplayObject != null)
        {
            m_DisplayObject.SetActive(false);
        }
    }

    public GameObject GetElm(string name)
    {
        // opLogicBase exists only between InitBase and Dispose.
        return opLogicBase.GetGameObject(name);
    }

    public void PlayClose(bool isDestroy)
    {
        PlayCloseAnimation(isDestroy);
    }

    /// <summary>
    /// 播放关闭动画，没有动画时直接关闭
    /// </summary>
    public virtual void PlayCloseAnimation(bool isDestroy)
    {
        // Stored because the done handler takes no arguments; the handler passes it on to Close.
        m_IsCloseDestroy = isDestroy;
        if (m_Animation != null && m_Animation.Enabled)
        {
            IsPlayingUIAnimation = true;
            m_Animation.DoClose(CloseAnimationDoneHandler);
        }
        else
        {
            // Without an enabled animation the close runs synchronously within this call.
            CloseAnimationDoneHandler();
        }
    }

    protected virtual void CloseAnimationDoneHandler()
    {
        IsPlayingUIAnimation = false;
        Close(m_IsCloseDestroy);
    }

    public void StopPanelAnimation(bool isDestroy)
    {
        // isDestroy is passed to Stop as its reset argument; UIAnimationScale, for one, then
        // restores scale 1. The flag is cleared here directly, not by a done handler.
        if (IsPlayingUIAnimation && m_Animation != null)
        {
            m_Animation.Stop(isDestroy);
        }
        IsPlayingUIAnimation = false;
    }

    public virtual string GetPrefabName()
    {
        return GetType().Name;
    }

    /// <summary>
    /// 挂接子界面，随界面一起释放
    /// </summary>
    protected void AddSubPanel(Transform parent, SubPanel subPanel)
    {
        // worldPositionStays is false, so the sub panel keeps its local position, rotation and
        // scale under the new parent.
        subPanel.DisplayObject.transform.SetParent(parent, false);
        m_SubPanels.Add(subPanel);
    }

    public virtual void Dispose()
    {
        // Sub panels are disposed before the root is destroyed; Unity's Destroy takes effect at
        // the end of the frame.
        for (int i = 0; i < m_SubPanels.Count; i++)
        {
            m_SubPanels[i].Dispose();
        }
        m_SubPanels.Clear();
        if (m_DisplayObject != null)
        {
            UnityEngine.Object.Destroy(m_DisplayObject);
            m_DisplayObject = null;
        }
        opLogicBase = null;
        IsInit = false;
        // Both init flags are reset so the panel reads as uninitialized until Init runs again.
        boInit = false;
    }

    public int CompareTo(IPanel other)
    {
        // Sorts ascending by LayerSort: a panel at 10 comes before one at 20.
        return LayerSort.CompareTo(other.LayerSort);
    }

    protected virtual void AddEvent()
    {
    }

    protected virtual void RemoveEvent()
    {
    }

    /// <summary>
    /// 层级变化时更新界面内的排序
    /// </summary>
    protected virtual void SortUpdateHandler()
    {
    }
}
