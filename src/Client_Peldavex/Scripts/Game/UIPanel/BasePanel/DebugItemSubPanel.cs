/*
 * Shows one labelled debug button. Open takes the label text and an Action from its arguments, and
 * a click on the display object runs that Action. Hide drops the Action, so a hidden item no
 * longer holds the callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// debug按钮界面
/// </summary>
public class DebugItemSubPanel : SubPanel
{
    private Text m_Text;

    private System.Action m_Callback;

    protected override void Init()
    {
        base.Init();
        m_Text = opLogicBase.GetComponent<Text>("ElmBtnText");
    }

    public override void Open(params object[] arg)
    {
        // arg[0] is cast to string and arg[1] to Action, so a value of any other type makes Open
        // throw before base.Open runs.
        m_Text.text = (string)arg[0];
        m_Callback = (System.Action)arg[1];
        base.Open(arg);
        Refresh();
    }

    private void ClickHandler(PointerEventData eData)
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(this.DisplayObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(this.DisplayObject).onClick = null;
        base.RemoveEvent();
    }

    public override void Hide()
    {
        m_Callback = null;
        base.Hide();
    }
}
