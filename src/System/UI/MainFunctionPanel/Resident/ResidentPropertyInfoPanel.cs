/*
 * Shows the property page of the resident panel: a scroll list with one row per resident under
 * clickable column headers that sort the rows by id, level, max HP, attack, defence, or move, work
 * or research speed. Init creates one header item per column, all wired to TagClickHandler, and
 * builds the scroll view from the ActorInfo row object. Open stores the resident list and fills
 * the rows. A header click advances that header's sort direction. UpdateSorting then reorders the
 * stored list in place, resets the other headers to Normal and refills the rows. Hide resets every
 * header and empties the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResidentPropertyInfoPanel : SubPanel
{
    private ResidentTitleSortItem m_NameTitle;
    private ResidentTitleSortItem m_LevelTitle;
    private ResidentTitleSortItem m_HpTitle;
    private ResidentTitleSortItem m_AtkTitle;
    private ResidentTitleSortItem m_DefTitle;
    private ResidentTitleSortItem m_MoveSpeedTitle;
    private ResidentTitleSortItem m_WorkSpeedTitle;
    private ResidentTitleSortItem m_ResearchSpeedTitle;

    private ScrollView<ResidentPropertyItemSubPanel> m_ScrollView;
    /// <summary>
    /// Holds the list passed to Open rather than a copy, so sorting here also reorders the caller's
    /// list.
    /// </summary>
    private List<RiskerVo> m_Residents = new List<RiskerVo>();
    /// <summary>
    /// Headers that UpdateOtherTagState scans when one column becomes the sort key.
    /// </summary>
    private List<ResidentTitleSortItem> m_TagItems = new List<ResidentTitleSortItem>();

    protected override void Init()
    {
        base.Init();

        #region Title
        m_NameTitle = new ResidentTitleSortItem();
        m_LevelTitle = new ResidentTitleSortItem();
        m_HpTitle = new ResidentTitleSortItem();
        m_AtkTitle = new ResidentTitleSortItem();
        m_DefTitle = new ResidentTitleSortItem();
        m_MoveSpeedTitle = new ResidentTitleSortItem();
        m_WorkSpeedTitle = new ResidentTitleSortItem();
        m_ResearchSpeedTitle = new ResidentTitleSortItem();

        m_NameTitle.SetDisplayObject(opLogicBase.GetGameObject("NameTitle"));
        m_LevelTitle.SetDisplayObject(opLogicBase.GetGameObject("LevelTitle"));
        m_HpTitle.SetDisplayObject(opLogicBase.GetGameObject("HpTitle"));
        m_AtkTitle.SetDisplayObject(opLogicBase.GetGameObject("AtkTitle"));
        m_DefTitle.SetDisplayObject(opLogicBase.GetGameObject("DefTitle"));
        m_MoveSpeedTitle.SetDisplayObject(opLogicBase.GetGameObject("MoveSpeedTitle"));
        m_WorkSpeedTitle.SetDisplayObject(opLogicBase.GetGameObject("WorkSpeedTitle"));
        m_ResearchSpeedTitle.SetDisplayObject(opLogicBase.GetGameObject("ResearchSpeedTitle"));

        // One delegate serves every header; it receives a header item and reads that item's
        // PropertyType and SortingType.
        Action<ResidentTitleSortItem> clickHandler = TagClickHandler;

        // The name column sorts by Id, not by name.
        m_NameTitle.Open(TitlePropertyType.Id, clickHandler);
        m_LevelTitle.Open(TitlePropertyType.Level, clickHandler);
        m_HpTitle.Open(TitlePropertyType.Hp, clickHandler);
        m_AtkTitle.Open(TitlePropertyType.Atk, clickHandler);
        m_DefTitle.Open(TitlePropertyType.Def, clickHandler);
        m_MoveSpeedTitle.Open(TitlePropertyType.MoveSpeed, clickHandler);
        m_WorkSpeedTitle.Open(TitlePropertyType.WorkSpeed, clickHandler);
        m_ResearchSpeedTitle.Open(TitlePropertyType.ResearchSpeed, clickHandler);

        m_TagItems.Add(m_NameTitle);
        m_TagItems.Add(m_LevelTitle);
        m_TagItems.Add(m_HpTitle);
        m_TagItems.Add(m_HpTitle);
        m_TagItems.Add(m_AtkTitle);
        m_TagItems.Add(m_DefTitle);
        m_TagItems.Add(m_MoveSpeedTitle);
        m_TagItems.Add(m_WorkSpeedTitle);
        m_TagItems.Add(m_ResearchSpeedTitle);
        #endregion

        ScrollRect scrollRect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        var go = opLogicBase.GetGameObject("ActorInfo");
        m_ScrollView = new ScrollView<ResidentPropertyItemSubPanel>();
        m_ScrollView.Init(scrollRect, go);
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a List<RiskerVo>, and it is kept by reference.
        m_Residents = (List<RiskerVo>) arg[0];

        base.Open(arg);

        // Each Open clears the rows and adds one per resident in the list's current order, so an
        // empty list leaves the view empty.
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    private void UpdateSorting(TitlePropertyType propertyType, TitleSortingType sortingType)
    {
        List<RiskerVo> targets = null;

        // Upper selects an ascending OrderBy and Lower a descending one; Normal, or a property not
        // listed, leaves targets null.
        switch (sortingType)
        {
            case TitleSortingType.Upper:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        // ToList builds the sorted copy before m_Residents is cleared below, so
                        // the copy's contents survive the Clear. LINQ ordering is stable, so
                        // residents with equal keys keep their previous relative order.
                        targets = m_Residents.OrderBy(e => e.Id).ToList();
                        break ;
                    case TitlePropertyType.Level:
                        targets = m_Residents.OrderBy(e => e.Level).ToList();
                        break ;
                    case TitlePropertyType.Hp:
                        targets = m_Residents.OrderBy(e => e.ProVo.HpMax).ToList();
                        break ;
                    case TitlePropertyType.Atk:
                        targets = m_Residents.OrderBy(e => e.ProVo.Atk).ToList();
                        break ;
                    case TitlePropertyType.Def:
                        targets = m_Residents.OrderBy(e => e.ProVo.Def).ToList();
                        break ;
                    case TitlePropertyType.MoveSpeed:
                        targets = m_Residents.OrderBy(e => e.ProVo.MoveSpeed).ToList();
                        break ;
                    case TitlePropertyType.WorkSpeed:
                        targets = m_Residents.OrderBy(e => e.ProVo.WorkSpeed).ToList();
                        break ;
                    case TitlePropertyType.ResearchSpeed:
                        targets = m_Residents.OrderBy(e => e.ProVo.ResearchSpeed).ToList();
                        break ;
                }

                break;
            case TitleSortingType.Lower:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        targets = m_Residents.OrderByDescending(e => e.Id).ToList();
                        break ;
                    case TitlePropertyType.Level:
                        targets = m_Residents.OrderByDescending(e => e.Level).ToList();
                        break ;
                    case TitlePropertyType.Hp:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.HpMax).ToList();
                        break ;
                    case TitlePropertyType.Atk:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.Atk).ToList();
                        break ;
                    case TitlePropertyType.Def:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.Def).ToList();
                        break ;
                    case TitlePropertyType.MoveSpeed:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.MoveSpeed).ToList();
                        break ;
                    case TitlePropertyType.WorkSpeed:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.WorkSpeed).ToList();
                        break ;
                    case TitlePropertyType.ResearchSpeed:
                        targets = m_Residents.OrderByDescending(e => e.ProVo.ResearchSpeed).ToList();
                        break ;
                }

                break;
        }

        // When targets is null the list keeps its order, but the other headers are still reset and
        // the rows rebuilt.
        if (targets != null)
        {
            m_Residents.Clear();
            m_Residents.AddRange(targets);
        }

        // Only the clicked column keeps its direction, and every other header goes back to Normal,
        // so one column at a time carries a sort state.
        UpdateOtherTagState(propertyType);

        // Rows are rebuilt from scratch in the new order rather than moved.
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    private void UpdateOtherTagState(TitlePropertyType propertyType)
    {
        // A header is reset when its property differs from the argument. Hide passes Null, which
        // matches none of the columns opened in Init, so every header is reset.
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
        // Clicks move a header from Normal to Upper and then alternate between Upper and Lower.
        // Normal comes back only through UpdateOtherTagState. For example, clicking Level three
        // times sorts ascending, descending, then ascending again, and a following click on Atk
        // resets Level to Normal.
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
        // Headers are reset and rows cleared before the base hide, so the next Open starts with no
        // column sorted and shows the list in the order it is given.
        UpdateOtherTagState(TitlePropertyType.Null);

        m_ScrollView.Clear();

        base.Hide();
    }
}
