/*
 * Shows town information as a page of tabs: a general info page, a daily report and a weekly
 * report. Init builds one toggle per entry in m_PageTypes and hides all three sub-panels. Open
 * picks the starting page, and ToggleSelectHandler passes the selected toggle's PageType to
 * RefreshProduceType, which opens one sub-panel and hides the other two. Both the background and
 * the close button close the panel through UIManager, and the sub-panels are hidden once the close
 * animation finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TownInfoPanel : Panel
{
    private GameObject m_CloseBg;

    private GameObject m_CloseBtn;

    private ToggleGroups<TownInfoToggleItemSubPanel> m_Toggle;

    private TownInfoSubPanel m_InfoPanel;
    private TownReportSubPanel m_DayReportPanel;
    private TownReportSubPanel m_WeekReportPanel;

    /// <summary>
    /// The order of this list sets both the order of the toggles and the index that Open passes to
    /// SetSelectElm.
    /// </summary>
    private List<TownInfoPageType> m_PageTypes = new List<TownInfoPageType>()
    {
        TownInfoPageType.Info,
        TownInfoPageType.DayReport,
        TownInfoPageType.WeekReport
    };

    private TownInfoPageType m_PageType;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");


        var toggleContainer = opLogicBase.GetComponent<Transform>("ToggleBtns");
        var toggleItem = opLogicBase.GetGameObject("ToggleItem");
        // The template item is hidden so that only the toggles the group creates from it are
        // shown.
        toggleItem.SetActive(false);
        m_Toggle = new ToggleGroups<TownInfoToggleItemSubPanel>();
        m_Toggle.Init(toggleContainer, toggleItem);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);
        for (int i = 0; i < m_PageTypes.Count; i++)
        {
            m_Toggle.AddElm(m_PageTypes[i]);
        }


        var info = opLogicBase.GetGameObject("TownInfo");
        m_InfoPanel = new TownInfoSubPanel();
        m_InfoPanel.SetDisplayObject(info);
        // All pages start hidden; the first visible one comes from the toggle selection made in
        // Open.
        m_InfoPanel.Hide();

        var dayReport = opLogicBase.GetGameObject("DayReportInfo");
        m_DayReportPanel = new TownReportSubPanel();
        m_DayReportPanel.SetDisplayObject(dayReport);
        m_DayReportPanel.Hide();

        var weekReport = opLogicBase.GetGameObject("WeekReportInfo");
        m_WeekReportPanel = new TownReportSubPanel();
        m_WeekReportPanel.SetDisplayObject(weekReport);
        m_WeekReportPanel.Hide();
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // Opening with no arguments shows the Info page; otherwise args[0] must be a
        // TownInfoPageType.
        var pageType = TownInfoPageType.Info;
        if (null != args)
        {
            pageType = (TownInfoPageType) args[0];
        }

        // The page type becomes a toggle index, for example DayReport gives 1. A type that is not
        // in m_PageTypes gives -1.
        var index = m_PageTypes.IndexOf(pageType);
        m_Toggle.SetSelectElm(index);
    }

    private void ToggleSelectHandler(TownInfoToggleItemSubPanel item)
    {
        RefreshProduceType(item.PageType);
    }

    private void RefreshProduceType(TownInfoPageType type)
    {
        m_PageType = type;
        // Exactly one of the three sub-panels is left open for each known page type.
        switch (m_PageType)
        {
            case TownInfoPageType.Info:
                m_InfoPanel.Open();
                // The info page is refreshed on every selection, not only the first time it opens.
                m_InfoPanel.Refresh();
                m_DayReportPanel.Hide();
                m_WeekReportPanel.Hide();
                break;
            case TownInfoPageType.DayReport:
                m_InfoPanel.Hide();
                // Both reports use TownReportSubPanel and differ only in the page type passed to
                // Open.
                m_DayReportPanel.Open(TownInfoPageType.DayReport);
                m_WeekReportPanel.Hide();
                break;
            case TownInfoPageType.WeekReport:
                m_InfoPanel.Hide();
                m_DayReportPanel.Hide();
                m_WeekReportPanel.Open(TownInfoPageType.WeekReport);
                break;
        }
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseClickHandler;
        // The background area and the close button share a single handler.
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
       UIEventListener.Get(m_CloseBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Click_MapDown").onClick = null;
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        // Closes through UIManager by this panel's own type rather than hiding itself directly.
        Singleton<UIManager>.Instance.Close(GetType());
    }

    protected override void CloseAnimationDoneHandler()
    {
        // Every page is hidden only after the close animation ends, so the content stays visible
        // while the animation plays.
        m_InfoPanel.Hide();
        m_DayReportPanel.Hide();
        m_WeekReportPanel.Hide();
        base.CloseAnimationDoneHandler();
    }

    public override bool IsPauseTime => true;
}
