/*
 * Shows a sortable table of residents by name, level and three nature values. There is one header
 * tag per column and one scroll-view row per resident. Open takes the resident list and fills the
 * rows. Clicking a header runs TagClickHandler, which advances that tag's state; UpdateSorting
 * then rebuilds m_Residents from a LINQ-sorted copy, resets the other tags to Normal and refills
 * every row. Hide resets all tags and empties the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;
using System.Linq;


public class ResidentNatureInfoPanel : SubPanel
{
    /// <summary>
    /// Same list object passed to Open. UpdateSorting clears and refills it, so the caller's list
    /// changes order too.
    /// </summary>
    private List<RiskerVo> m_Residents = new List<RiskerVo>();

    // UI控件
    private ResidentTitleSortItem m_NameTitle;
    private ResidentTitleSortItem m_LevelTitle;
    private ResidentTitleSortItem m_NatureTitle_1;
    private ResidentTitleSortItem m_NatureTitle_2;
    private ResidentTitleSortItem m_NatureTitle_3;

    /// <summary>
    /// Every header tag, so UpdateOtherTagState and Hide can reset all but one of them.
    /// </summary>
    private List<ResidentTitleSortItem> m_TagItems = new List<ResidentTitleSortItem>();
    private ScrollView<ResidentNatureItemSubPanel> m_ScrollView;

    protected override void Init()
    {
        base.Init();

        // 获取控件
        m_NameTitle = new ResidentTitleSortItem();
        m_LevelTitle = new ResidentTitleSortItem();
        m_NatureTitle_1 = new ResidentTitleSortItem();
        m_NatureTitle_2 = new ResidentTitleSortItem();
        m_NatureTitle_3 = new ResidentTitleSortItem();

        m_NameTitle.SetDisplayObject(opLogicBase.GetGameObject("NameTitle"));
        m_LevelTitle.SetDisplayObject(opLogicBase.GetGameObject("LevelTitle"));
        m_NatureTitle_1.SetDisplayObject(opLogicBase.GetGameObject("NatureTitle_1"));
        m_NatureTitle_2.SetDisplayObject(opLogicBase.GetGameObject("NatureTitle_2"));
        m_NatureTitle_3.SetDisplayObject(opLogicBase.GetGameObject("NatureTitle_3"));

        // All five tags share one handler. The tag passes itself, and its PropertyType picks the
        // sort key.
        Action<ResidentTitleSortItem> onClickTag = TagClickHandler;
        m_NameTitle.Open(TitlePropertyType.Id, onClickTag);
        m_LevelTitle.Open(TitlePropertyType.Level, onClickTag);
        m_NatureTitle_1.Open(TitlePropertyType.Nature1, onClickTag);
        m_NatureTitle_2.Open(TitlePropertyType.Nature2, onClickTag);
        m_NatureTitle_3.Open(TitlePropertyType.Nature3, onClickTag);

        m_TagItems.Add(m_NameTitle);
        m_TagItems.Add(m_LevelTitle);
        m_TagItems.Add(m_NatureTitle_1);
        m_TagItems.Add(m_NatureTitle_2);
        m_TagItems.Add(m_NatureTitle_3);

        ScrollRect scroll = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject scrollGo = opLogicBase.GetGameObject("ActorInfo");
        m_ScrollView = new ScrollView<ResidentNatureItemSubPanel>();
        m_ScrollView.Init(scroll, scrollGo);
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a List<RiskerVo>; a missing or differently typed argument throws here.
        m_Residents = (List<RiskerVo>)arg[0];

        base.Open(arg);

        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; ++i)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// Picks the direction first, then the key: Upper sorts ascending and Lower descending. Any
    /// other state leaves sortList null, so the order is kept, but the other tags are still reset
    /// and the rows rebuilt.
    /// </summary>
    private void UpdateSorting(TitlePropertyType propertyType, TitleSortingType sortingType)
    {
        List<RiskerVo> sortList = null;
        switch (sortingType)
        {
        case TitleSortingType.Upper:
            switch (propertyType)
            {
            case TitlePropertyType.Id:
                sortList = m_Residents.OrderBy(e => e.Id).ToList();
                break;
            case TitlePropertyType.Level:
                sortList = m_Residents.OrderBy(e => e.Level).ToList();
                break;
            case TitlePropertyType.Nature1:
                // Nature columns sort by one index of Natures; a Nature3 sort reads index 2, so
                // every resident then needs at least three entries. OrderBy is stable: Natures[1]
                // values 2, 7, 2 sorted ascending give 2, 2, 7, and the two 2s keep their previous
                // order.
                sortList = m_Residents.OrderBy(e => e.Natures[0]).ToList();
                break;
            case TitlePropertyType.Nature2:
                sortList = m_Residents.OrderBy(e => e.Natures[1]).ToList();
                break;
            case TitlePropertyType.Nature3:
                sortList = m_Residents.OrderBy(e => e.Natures[2]).ToList();
                break;
            }
            break;
        case TitleSortingType.Lower:
            switch (propertyType)
            {
            case TitlePropertyType.Id:
                sortList = m_Residents.OrderByDescending(e => e.Id).ToList();
                break;
            case TitlePropertyType.Level:
                sortList = m_Residents.OrderByDescending(e => e.Level).ToList();
                break;
            case TitlePropertyType.Nature1:
                sortList = m_Residents.OrderByDescending(e => e.Natures[0]).ToList();
                break;
            case TitlePropertyType.Nature2:
                sortList = m_Residents.OrderByDescending(e => e.Natures[1]).ToList();
                break;
            case TitlePropertyType.Nature3:
                sortList = m_Residents.OrderByDescending(e => e.Natures[2]).ToList();
                break;
            }
            break;
        }

        // The sorted copy is separate from m_Residents, so clearing m_Residents first loses
        // nothing.
        if (sortList != null)
        {
            m_Residents.Clear();
            m_Residents.AddRange(sortList);
        }

        UpdateOtherTagState(propertyType);

        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; ++i)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// Sets every tag except the one for propertyType to Normal; the matching tag keeps its state.
    /// </summary>
    private void UpdateOtherTagState(TitlePropertyType propertyType)
    {
        for (int i = 0; i < m_TagItems.Count; ++i)
        {
            if (m_TagItems[i].PropertyType != propertyType)
            {
                m_TagItems[i].SortingType = TitleSortingType.Normal;
            }
        }
    }

    /// <summary>
    /// Clicking moves Normal to Upper, then alternates between Upper and Lower, so a tag never
    /// returns to Normal by a click. Any other state is passed on unchanged.
    /// </summary>
    private void TagClickHandler(ResidentTitleSortItem item)
    {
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
        // No tag is opened with TitlePropertyType.Null, so this resets all five tags to Normal
        // before the next Open.
        UpdateOtherTagState(TitlePropertyType.Null);

        m_ScrollView.Clear();

        base.Hide();
    }
}
