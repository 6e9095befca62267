/*
 * Base for child views built on a GameObject handed in by their owner. When added to a Panel with
 * AddSubPanel, they are disposed with it. Events are added only by Open and removed by Hide and
 * Dispose, while Show alone just activates the object.
 */
using UnityEngine;

/// <summary>
/// 子界面基类
/// SetDisplayObject时绑定显示物体并Init，打开时显示并添加事件，隐藏时移除事件
/// </summary>
public abstract class SubPanel : ISubPanel
{
    protected OPLogicBase opLogicBase;
    protected GameObject m_DisplayObject;
    protected int m_ScrollIndex;

    public GameObject DisplayObject
    {
        get { return m_DisplayObject; }
    }

    /// <summary>
    /// 点击响应物体，默认为显示物体
    /// </summary>
    public virtual GameObject ClickRespondObject
    {
        get { return m_DisplayObject; }
    }

    public virtual int ScrollIndex
    {
        get { return m_ScrollIndex; }
        set { m_ScrollIndex = value; }
    }

    public void SetDisplayObject(GameObject displayObj)
    {
        m_DisplayObject = displayObj;
        // The lookup is rebuilt on every call, so binding a new object replaces the old lookup
        // before Init runs again.
        opLogicBase = new OPLogicBase();
        opLogicBase.SetPanelRoot(displayObj);
        opLogicBase.InitComponentCache();
        Init();
    }

    protected virtual void Init()
    {
    }

    public virtual void Open(params object[] arg)
    {
        Show();
        AddEvent();
    }

    public virtual void Refresh()
    {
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
        // Hide followed by Dispose calls RemoveEvent twice, so overrides must cope with removing
        // events again.
        RemoveEvent();
        if (m_DisplayObject != null)
        {
            m_DisplayObject.SetActive(false);
        }
    }

    public virtual void Dispose()
    {
        RemoveEvent();
        if (m_DisplayObject != null)
        {
            Object.Destroy(m_DisplayObject);
            m_DisplayObject = null;
        }
    }

    protected virtual void AddEvent()
    {
    }

    protected virtual void RemoveEvent()
    {
    }
}
