/*
 * Shows a sortable table of the residents passed to Open. Init makes one ResidentTitleSortItem per
 * column header, ties each one to its header object and property, and gives them all the same
 * click callback. It also sets up a ScrollView whose rows are ResidentAbilityItemSubPanel. Open
 * keeps the list and adds one row per entry in list order. Clicking a header moves it to its next
 * sort state; UpdateSorting then reorders the kept list in place, resets every other header to
 * Normal and rebuilds the rows. Hide resets all headers and clears the rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 远行者属性界面
/// </summary>
public class ResidentAbilityInfoPanel : SubPanel
{
    protected override void Init()
    {
        base.Init();

        m_NameTitle = new ResidentTitleSortItem();
        m_LevelTitle = new ResidentTitleSortItem();
        m_BattleAbilityTitle = new ResidentTitleSortItem();
        m_ExploreAbilityTitle = new ResidentTitleSortItem();
        m_WorkAbilityTitle = new ResidentTitleSortItem();
        m_ResearchAbilityTitle = new ResidentTitleSortItem();
        m_GoldTitle = new ResidentTitleSortItem();
        m_StateTitle = new ResidentTitleSortItem();

        m_NameTitle.SetDisplayObject(opLogicBase.GetGameObject("NameTitle"));
        m_LevelTitle.SetDisplayObject(opLogicBase.GetGameObject("LevelTitle"));
        m_BattleAbilityTitle.SetDisplayObject(opLogicBase.GetGameObject("BattleAbilityTitle"));
        m_ExploreAbilityTitle.SetDisplayObject(opLogicBase.GetGameObject("ExploreAbilityTitle"));
        m_WorkAbilityTitle.SetDisplayObject(opLogicBase.GetGameObject("WorkAbilityTitle"));
        m_ResearchAbilityTitle.SetDisplayObject(opLogicBase.GetGameObject("ResearchAbilityTitle"));
        m_GoldTitle.SetDisplayObject(opLogicBase.GetGameObject("GoldTitle"));
        m_StateTitle.SetDisplayObject(opLogicBase.GetGameObject("StateTitle"));

        // One delegate is shared by all eight headers; the clicked item is passed back, so the
        // handler can tell the columns apart.
        System.Action <ResidentTitleSortItem > cb = TagClickHandler;

        m_NameTitle.Open(TitlePropertyType.Id, cb);
        m_LevelTitle.Open(TitlePropertyType.Level, cb);
        m_BattleAbilityTitle.Open(TitlePropertyType.BattleAbility, cb);
        m_ExploreAbilityTitle.Open(TitlePropertyType.ExploreAbility, cb);
        m_WorkAbilityTitle.Open(TitlePropertyType.WorkAbility, cb);
        m_ResearchAbilityTitle.Open(TitlePropertyType.ResearchAbility, cb);
        m_GoldTitle.Open(TitlePropertyType.Gold,cb);
        m_StateTitle.Open(TitlePropertyType.State,cb);

        // Every header goes into m_TagItems so UpdateOtherTagState can reset all of them except
        // the clicked one.
        m_TagItems.Add(m_NameTitle);
        m_TagItems.Add(m_LevelTitle);
        m_TagItems.Add(m_BattleAbilityTitle);
        m_TagItems.Add(m_ExploreAbilityTitle);
        m_TagItems.Add(m_WorkAbilityTitle);
        m_TagItems.Add(m_ResearchAbilityTitle);
        m_TagItems.Add(m_GoldTitle);
        m_TagItems.Add(m_StateTitle);

        ScrollRect scroolRect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemGo = opLogicBase.GetGameObject("ActorInfo");

        m_ScrollView = new ScrollView<ResidentAbilityItemSubPanel>();
        // Init receives the ScrollRect and the ActorInfo object, which is used for the rows.
        m_ScrollView.Init(scroolRect, itemGo);
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a List<RiskerVo>. The reference is kept, not copied, so sorting later
        // reorders the caller's list object too.
        m_Residents = (List<RiskerVo>)arg[0];

        base.Open(arg);

        // Rows from an earlier Open are cleared first, then one row is added per resident in the
        // list's current order.
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// 点击排序
    /// </summary>
    private void UpdateSorting(TitlePropertyType propertyType, TitleSortingType sortingType)
    {
        // values stays null for Normal, or for a property without a case; the list then keeps its
        // order and only the rows and other headers are refreshed.
        List<RiskerVo> values = null;
        switch (sortingType)
        {
            //升序
            case TitleSortingType.Upper:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        // OrderBy is stable, so residents with equal keys keep their order from
                        // the previous sort; for example, sorting by Level after Gold leaves
                        // residents of the same level ordered by gold.
                        values = m_Residents.OrderBy(e => e.Id).ToList();
                        break;
                    case TitlePropertyType.Level:
                        values = m_Residents.OrderBy(e => e.Level).ToList();
                        break;
                    case TitlePropertyType.BattleAbility:
                        values = m_Residents.OrderBy(e => e.ProVo.BattleAbility).ToList();
                        break;
                    case TitlePropertyType.ExploreAbility:
                        values = m_Residents.OrderBy(e => e.ProVo.ExploreAbility).ToList();
                        break;
                    case TitlePropertyType.WorkAbility:
                        values = m_Residents.OrderBy(e => e.ProVo.WorkAbility).ToList();
                        break;
                    case TitlePropertyType.ResearchAbility:
                        values = m_Residents.OrderBy(e => e.ProVo.ResearchAbility).ToList();
                        break;
                    case TitlePropertyType.Gold:
                        values = m_Residents.OrderBy(e => e.Gold).ToList();
                        break;
                    case TitlePropertyType.State:
                        // The State column sorts by IdeaType's underlying value.
                        values = m_Residents.OrderBy(e => e.IdeaType).ToList();
                        break;
                }
                break;
            //降序
            case TitleSortingType.Lower:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        // OrderByDescending is stable too, so ties keep the previous order.
                        values = m_Residents.OrderByDescending(e => e.Id).ToList();
                        break;
                    case TitlePropertyType.Level:
                        values = m_Residents.OrderByDescending(e => e.Level).ToList();
                        break;
                    case TitlePropertyType.BattleAbility:
                        values = m_Residents.OrderByDescending(e => e.ProVo.BattleAbility).ToList();
                        break;
                    case TitlePropertyType.ExploreAbility:
                        values = m_Residents.OrderByDescending(e => e.ProVo.ExploreAbility).ToList();
                        break;
                    case TitlePropertyType.WorkAbility:
                        values = m_Residents.OrderByDescending(e => e.ProVo.WorkAbility).ToList();
                        break;
                    case TitlePropertyType.ResearchAbility:
                        values = m_Residents.OrderByDescending(e => e.ProVo.ResearchAbility).ToList();
                        break;
                    case TitlePropertyType.Gold:
                        values = m_Residents.OrderByDescending(e => e.Gold).ToList();
                        break;
                    case TitlePropertyType.State:
                        values = m_Residents.OrderByDescending(e => e.IdeaType).ToList();
                        break;
                }
                break;
        }

        // ToList built a new list, so its items are copied back with Clear and AddRange;
        // m_Residents stays the same list object that Open stored.
        if (values != null)
        {
            m_Residents.Clear();
            m_Residents.AddRange(values);
        }

        UpdateOtherTagState(propertyType);
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// 点击一个标签后重置其他标签的状态
    /// </summary>
    private void UpdateOtherTagState(TitlePropertyType propertyType)
    {
        for (int i = 0; i < m_TagItems.Count; i++)
        {
            if (m_TagItems[i].PropertyType != propertyType)
            {
                m_TagItems[i].SortingType = TitleSortingType.Normal;
            }
        }
    }

    private void TagClickHandler(ResidentTitleSortItem item)
    {
        // Normal goes to Upper, Upper to Lower and Lower back to Upper, so repeated clicks
        // alternate ascending and descending and never return to Normal; only another header's
        // click or Hide resets it.
        switch (item.SortingType)
        {
            case TitleSortingType.Normal:
                item.SortingType = TitleSortingType.Upper;
                break;
            case TitleSortingType.Upper:
                item.SortingType = TitleSortingType.Lower;
                break;
            case TitleSortingType.Lower:
                item.SortingType = TitleSortingType.Upper;
                break;
        }
        UpdateSorting(item.PropertyType, item.SortingType);
    }

    

    public override void Hide()
    {
        // Null is not passed to any header's Open in Init, so every header is reset to Normal.
        UpdateOtherTagState(TitlePropertyType.Null);
        m_ScrollView.Clear();
        base.Hide();
    }

    /// <summary>
    /// After Open this points at the caller's list and is reordered in place by UpdateSorting.
    /// </summary>
    private List<RiskerVo> m_Residents = new List<RiskerVo> ();
    private List<ResidentTitleSortItem> m_TagItems = new List<ResidentTitleSortItem> ();

    private ResidentTitleSortItem m_NameTitle;
    private ResidentTitleSortItem m_LevelTitle;
    private ResidentTitleSortItem m_BattleAbilityTitle;
    private ResidentTitleSortItem m_ExploreAbilityTitle;
    private ResidentTitleSortItem m_WorkAbilityTitle;
    private ResidentTitleSortItem m_ResearchAbilityTitle;
    private ResidentTitleSortItem m_GoldTitle;
    private ResidentTitleSortItem m_StateTitle;
    private ScrollView<ResidentAbilityItemSubPanel> m_ScrollView;
}
