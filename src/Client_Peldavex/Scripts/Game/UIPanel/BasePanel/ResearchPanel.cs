/*
 * Shows research options for one building, grouped into tabs by ResearchPageType. InitStore groups
 * every configured research whose PageType is not Null into m_Store. Open builds one toggle per
 * stored type and selects the last viewed type. The toggle's select handler fills the scroll view
 * with that type's available research, ordered by Sort. The building id from Open is passed to
 * each item so its button can set that building's job task. The last section gives the new-player
 * guide access to tab and button objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Research;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 研究面板
/// </summary>
public class ResearchPanel : Panel
{
    private UnityEngine.UI.Button m_CloseBtn;
    private GameObject m_CloseBg;

    private ToggleGroups<ResearchPageTypeToggleItem> m_Toggle;
    private ScrollView<ResearchItemSubPanel> m_ScrollView;

    //存储类型
    private Dictionary<ResearchPageType, List<ResearchConfigLO>> m_Store= new Dictionary<ResearchPageType, List<ResearchConfigLO>>();
    /// <summary>
    /// Kept across Hide, so a reopen returns to the last tab viewed. Build is the starting default.
    /// </summary>
    private ResearchPageType m_PageType = ResearchPageType.Build;
    private long m_BuildId;
    
    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn").GetComponent<Button>();
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");

        var toggleContainer = opLogicBase.GetComponent<Transform>("ToggleBtns");
        var toggleItem = opLogicBase.GetGameObject("ToggleItem");
        toggleItem.SetActive(false);

        m_Toggle = new ToggleGroups<ResearchPageTypeToggleItem>();
        m_Toggle.Init(toggleContainer, toggleItem);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);

        var script = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        var prefab = opLogicBase.GetGameObject("ResearchItem");
        prefab.SetActive(false);
        m_ScrollView=new ScrollView<ResearchItemSubPanel>();
        m_ScrollView.Init(script, prefab);

        this.InitStore();

    }

    private void InitStore()
    {
        // Running only while the store is empty makes a second call a no-op instead of adding
        // every research twice.
        if (m_Store.Count<=0)
        {
            var dictionary= ResearchConfigLO.Dictionary;
            var lor = dictionary.GetEnumerator();
            while (lor.MoveNext())
            {
                if (lor.Current.Value.PageType==ResearchPageType.Null)
                {
                    continue;
                }
                if (!m_Store.ContainsKey(lor.Current.Value.PageType))
                {
                    m_Store.Add(lor.Current.Value.PageType,new List<ResearchConfigLO>());
                }
                m_Store[lor.Current.Value.PageType].Add(lor.Current.Value);
            }
            lor.Dispose();
        }
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        if (m_Store.Count>0)
        {
            m_Toggle.Clear();
            // args[0] must be a boxed long building id. It is read only when the store has
            // entries.
            m_BuildId = (long) args[0];
             int selectIndex = 0;
             int index = 0;
            var lor = m_Store.GetEnumerator();
            while (lor.MoveNext())
            {
                // Example: with keys Build, Produce and Ability and m_PageType Produce,
                // selectIndex becomes 1. If m_PageType is not a key, index 0 is selected.
                if (lor.Current.Key==m_PageType)
                {
                    selectIndex = index;
                }
                m_Toggle.AddElm(lor.Current.Key);
                index++;
            }
            lor.Dispose();
            m_Toggle.SetSelectElm(selectIndex);
        }
    }

    private void ToggleSelectHandler(ResearchPageTypeToggleItem item)
    {
        this.RefreshProduceType(item.PageType);
    }

    private void RefreshProduceType(ResearchPageType type)
    {
        m_PageType = type;
        m_ScrollView.Clear();
        if (m_Store.ContainsKey(type))
        {
            var list = m_Store[type];
            
            List<ResearchConfigLO> listForUnLockWithEnough = new List<ResearchConfigLO>();
            List<ResearchConfigLO> listForLockWithEnough = new List<ResearchConfigLO>();
            List<ResearchConfigLO> listForLockWithNotEnough = new List<ResearchConfigLO>();
            for (int i = 0, iMax = list.Count; i < iMax; i++)
            {
                var item = list[i];
                // Only research that is not yet unlocked and whose unlock condition is met is
                // listed. Completed and locked entries are left out of this view.
                if (!ResearchModel.Instance.IsUnlockResearch(item.id) && ResearchModel.Instance.CheckUnlockCondition(item.UnlockCondition))
                {
                    listForUnLockWithEnough.Add(item);
                }
            }

            var resList = listForUnLockWithEnough;
            resList.AddRange(listForLockWithEnough);
            resList.AddRange(listForLockWithNotEnough);
            // OrderBy is a stable sort, so entries with equal Sort keep their config order.
            resList = resList.OrderBy(e => e.Sort).ToList();

            for (int i = 0; i < resList.Count; i++)
            {
                m_ScrollView.AddElm(m_BuildId, resList[i]);
            }
        }

        GuideModel.Instance.UpdateAtNextFrame();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(m_CloseBtn.gameObject).onClick =null;
        UIEventListener.Get(m_CloseBg).onClick = null;
    }

    private void CloseHandler(PointerEventData data) => UIManager.Instance.Close(typeof(ResearchPanel));

    public override void Hide()
    {
        base.Hide();
        // Resetting to 0 drops the building link until Open sets it again from args.
        m_BuildId = 0;
    }

    //------------------------------------以下为新手引导相关接口---------------------------------

    public bool IsTag(ResearchPageType type)
    {
        // True when the given type is the tab whose items are currently listed.
        return m_PageType == type;
    }

    public GameObject GetTagElm(ResearchPageType type)
    {
        if (m_Toggle != null)
        {
            var num = m_Toggle.Count;
            for (int i = 0; i < num; i++)
            {
                var elm = m_Toggle.GetElm(i);
                if (elm.PageType==type)
                {
                    return elm.DisplayObject;
                }
            }
        }
        return null;
    }

    public GameObject GetResearchItemBtn(int id)
    {
        // Returns null unless the research belongs to the current tab and an item with that id is
        // listed. Completed or locked research is filtered out of the list, so it has no button
        // here.
        var lo = ResearchConfigLO.Get(id);
        if (m_PageType==lo.PageType&&m_ScrollView!=null)
        {
            var num = m_ScrollView.Count;
            for (int i = 0; i < num; i++)
            {
                var elm = m_ScrollView.GetElm(i);
                if (elm.Lo.id==id)
                {
                    return elm.GetBtnGo();
                }
            }
        }
        return null;
    }
}
