/*
 * Modal panel that lists defense tech entries in a scroll view and pauses game time while it is
 * open. Init finds the close button, the background and the scroll view, hides the template item
 * for rows, and groups building configs by page type. The constructor must have created the
 * dictionary and the list of allowed page types before Init runs. Open rebuilds the rows from
 * every DefenseTechConfigLO entry each time, and SortUpdateHandler keeps each row's sort order one
 * above the panel's LayerSort.
 */
using System.Collections.Generic;
using Map;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DefenseUpgradePanel : Panel
{
    private GameObject m_CloseBg;
    private GameObject m_CloseBtnGo;
    private ScrollView<DefenseUpgradeSubPanel> m_ScrollView;
    private Dictionary<BuildPageType, List<BuildConfigLO>> m_BuildStore;
    private List<BuildPageType> m_VaildPageTypes;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_CloseBtnGo = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        ScrollRect rect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject item = opLogicBase.GetGameObject("TechItem");
        // The template item is hidden so it does not show as a row itself; it is handed to the
        // scroll view below.
        item.SetActive(false);
        m_ScrollView = new ScrollView<DefenseUpgradeSubPanel>();
        m_ScrollView.Init(rect, item);
        InitBuildStore();
    }

    private void InitBuildStore()
    {
        // The store is filled only when empty, so repeated Init calls on the same panel do not add
        // each config twice.
        if (m_BuildStore.Count <= 0)
        {
            foreach (KeyValuePair<int, BuildConfigLO> item in BuildConfigLO.Dictionary)
            {
                // Configs whose page type is not among the five allowed ones are left out; each
                // allowed type gets its list the first time it appears.
                if (m_VaildPageTypes.Contains(item.Value.PageType))
                {
                    if (!m_BuildStore.ContainsKey(item.Value.PageType))
                    {
                        m_BuildStore.Add(item.Value.PageType, new List<BuildConfigLO>());
                    }

                    m_BuildStore[item.Value.PageType].Add(item.Value);
                }
            }
        }
    }

    public override void Open(object[] args = null)
    {
        // Clearing first keeps rows from piling up across repeated opens.
        m_ScrollView.Clear();
        foreach (KeyValuePair<int, Defense.DefenseTechConfigLO> item in Defense.DefenseTechConfigLO.Dictionary)
        {
            // Rows use LayerSort + 1, the same offset that SortUpdateHandler reapplies later.
            m_ScrollView.AddElm(item.Value, "UI", LayerSort + 1);
        }

        base.Open(args);
    }

    protected override void SortUpdateHandler()
    {
        base.SortUpdateHandler();
        if (m_ScrollView != null && m_ScrollView.Count > 0)
        {
            int count = m_ScrollView.Count;
            for (int i = 0; i < count; i++)
            {
                m_ScrollView.GetElm(i).UpdateSortHandler("UI", LayerSort + 1);
            }
        }
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBtnGo, "Close_Page").onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_CloseBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBg, "Click_MapDown").onClick = null;
        base.RemoveEvent();
    }

    private void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }

    public override bool IsPauseTime
    {
        get { return true; }
    }

    public DefenseUpgradePanel()
    {
        m_BuildStore = new Dictionary<BuildPageType, List<BuildConfigLO>>();
        m_VaildPageTypes = new List<BuildPageType>()
            {BuildPageType.Base, BuildPageType.Live, BuildPageType.Produce, BuildPageType.Shop, BuildPageType.Defence};
    }
}
