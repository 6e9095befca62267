/*
 * A debug panel that writes LogMgr's stored log lines into one text field when opened, and closes
 * on the close button or a background click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LogConsolePanel : Panel
{
    private Text m_LogText;
    private GameObject m_BlackBg;
    private GameObject m_CloseBtn;
    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_LogText = opLogicBase.GetComponent<Text>("LogText");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_BlackBg = opLogicBase.GetGameObject("BackgroundArea");
    }

    public override void Open(object[] args)
    {
        base.Open(args);
        // Grab the current list of logs, newest first
        List<string> tlogList = Singleton<LogMgr>.Instance.GetLogs();
        string tCombinedLogString = "";
        // Each entry is prepended, so the text runs in reverse list order: a list [a, b] becomes
        // "b\na\n".
        for (int i = 0; i < tlogList.Count; i++) tCombinedLogString = tlogList[i] + "\n" + tCombinedLogString;
        // The text is built once per Open and does not update while the panel stays open.
        m_LogText.text = tCombinedLogString;
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_BlackBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
    }
    void CloseClickHandler(PointerEventData eData)
    {
       Singleton<UIManager>.Instance.Close(this.GetType(), false);
    }
}
