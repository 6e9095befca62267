/*
 * Lists every nature config whose IsPools flag is set in a scroll view, one NatureInfoSubPanel row
 * each, and reports IsPauseTime as true while it is open. Init hides the NatureItem template and
 * hands it to the scroll view. Open clears the list and refills it from NatureConfigLO.Dictionary
 * in that dictionary's enumeration order, and Close clears it again. The close button and the
 * background area both close the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 看整个性格界面
/// </summary>
public class NatureInfoPanel : Panel
{
    private GameObject m_CloseBtn;
    private GameObject m_CloseBg;
    private ScrollView<NatureInfoSubPanel> m_ScrollView;

    public override bool IsPauseTime => true;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="uiType"></param>
    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        var scrollView = opLogicBase.GetComponent<UnityEngine.UI.ScrollRect>("ScrollView");
        var itemGo = opLogicBase.GetGameObject("NatureItem");
        itemGo.SetActive(false);
        m_ScrollView = new ScrollView<NatureInfoSubPanel>();
        m_ScrollView.Init(scrollView, itemGo);
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        // Cleared first so reopening the panel does not append a second copy of every row.
        m_ScrollView.Clear();

        foreach (var kv in Actor.NatureConfigLO.Dictionary)
        {
            if (kv.Value.IsPools)
            {
                // The config object itself is the row's first Open argument, which
                // NatureInfoSubPanel reads back as NatureConfigLO.
                m_ScrollView.AddElm(kv.Value);
            }
        }
    }

    #region 监听事件
    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBg, "Click_MapDown").onClick = null;
    }

    private void CloseClickHandler(PointerEventData data)
    {
        UIManager.Instance.Close(typeof(NatureInfoPanel));
    }

    public override void Close(bool isDestroy)
    {
        m_ScrollView.Clear();
        base.Close(isDestroy);
    }
    #endregion
}
