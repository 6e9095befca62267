/*
 * Lists residents' survival needs in a scroll view under a row of sortable column titles. Open
 * takes a List<RiskerVo> and adds one ResidentSurvivalItemSubPanel row per entry. Clicking a title
 * calls TagClickHandler, which advances that title's sort state. UpdateSorting then reorders
 * m_Residents by the title's property, resets every other title to Normal and rebuilds all rows.
 * Hide resets every title and empties the scroll view, but it leaves the list in its last sorted
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResidentSurvivalInfoPanel : SubPanel
{
    /// <summary>
    /// Holds the caller's list object itself, not a copy, so sorting reorders the list the caller
    /// passed in.
    /// </summary>
    private List<RiskerVo> m_Residents = new List<RiskerVo>();
    /// <summary>
    /// The titles that UpdateOtherTagState walks when it resets every column except the clicked
    /// one.
    /// </summary>
    private List<ResidentTitleSortItem> m_TagItems = new List<ResidentTitleSortItem>();

    private ResidentTitleSortItem m_NameTitle;
    private ResidentTitleSortItem m_LevelTitle;
    private ResidentTitleSortItem m_EnergyTitle;
    private ResidentTitleSortItem m_HealthTitle;
    private ResidentTitleSortItem m_SatiationTitle;
    private ResidentTitleSortItem m_RecreationTitle;
    private ResidentTitleSortItem m_HappinessTitle;

    private ScrollView<ResidentSurvivalItemSubPanel> m_ScrollView;

    protected override void Init()
    {
        base.Init();
        m_NameTitle = new ResidentTitleSortItem();
        m_LevelTitle = new ResidentTitleSortItem();
        m_EnergyTitle = new ResidentTitleSortItem();
        m_HealthTitle = new ResidentTitleSortItem();
        m_SatiationTitle = new ResidentTitleSortItem();
        m_RecreationTitle = new ResidentTitleSortItem();
        m_HappinessTitle = new ResidentTitleSortItem();
        m_NameTitle.SetDisplayObject(opLogicBase.GetGameObject("NameTitle"));
        m_LevelTitle.SetDisplayObject(opLogicBase.GetGameObject("LevelTitle"));
        m_EnergyTitle.SetDisplayObject(opLogicBase.GetGameObject("EnergyTitle"));
        m_HealthTitle.SetDisplayObject(opLogicBase.GetGameObject("HealthTitle"));
        m_SatiationTitle.SetDisplayObject(opLogicBase.GetGameObject("SatiationTitle"));
        m_RecreationTitle.SetDisplayObject(opLogicBase.GetGameObject("RecreationTitle"));
        m_HappinessTitle.SetDisplayObject(opLogicBase.GetGameObject("HappinessTitle"));
        // Each title is bound to the property it sorts by. All titles share the same callback,
        // which receives the clicked title.
        m_NameTitle.Open(TitlePropertyType.Id, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_LevelTitle.Open(TitlePropertyType.Level, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_EnergyTitle.Open(TitlePropertyType.Energy, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_HealthTitle.Open(TitlePropertyType.Health, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_SatiationTitle.Open(TitlePropertyType.Satiation, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_RecreationTitle.Open(TitlePropertyType.Recreation, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_HappinessTitle.Open(TitlePropertyType.Happiness, (System.Action<ResidentTitleSortItem>) ((item) => TagClickHandler(item)));
        m_TagItems.Add(m_NameTitle);
        m_TagItems.Add(m_LevelTitle);
        m_TagItems.Add(m_EnergyTitle);
        m_TagItems.Add(m_EnergyTitle);
        m_TagItems.Add(m_HealthTitle);
        m_TagItems.Add(m_SatiationTitle);
        m_TagItems.Add(m_RecreationTitle);
        m_TagItems.Add(m_HappinessTitle);


        var propertyScroll = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        var content = opLogicBase.GetGameObject("ActorInfo");
        m_ScrollView = new ScrollView<ResidentSurvivalItemSubPanel>();
        // The rows are instances of ResidentSurvivalItemSubPanel, each of which gets one RiskerVo
        // through AddElm.
        m_ScrollView.Init(propertyScroll, content);
    }

    public override void Open(params object[] arg)
    {
        // The list is assigned before base.Open runs and is then read straight back to fill the
        // rows. A list that is empty gives an empty view.
        m_Residents = (List<RiskerVo>) arg[0];
        base.Open(arg);
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    private void UpdateSorting(TitlePropertyType propertyType, TitleSortingType sortingType)
    {
        // Stays null when sortingType is Normal or when no case matches the property, for example
        // TitlePropertyType.Null. The order is then kept, but the titles and rows are still
        // refreshed.
        List<RiskerVo> neoResidents = null;
        switch (sortingType)
        {
            // Upper means ascending and Lower means descending. OrderBy is stable, so residents
            // with equal values keep the order left by the previous sort.
            case TitleSortingType.Upper:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        // ToList builds the sorted list completely, before m_Residents is cleared
                        // below. A lazy OrderBy query would read the list after it had been
                        // emptied.
                        neoResidents = m_Residents.OrderBy(e => e.Id).ToList();
                        break;
                    case TitlePropertyType.Level:
                        neoResidents = m_Residents.OrderBy(e => e.Level).ToList();
                        break;
                    case TitlePropertyType.Energy:
                        neoResidents = m_Residents.OrderBy(e => e.ProVo.Energy).ToList();
                        break;
                    case TitlePropertyType.Health:
                        neoResidents = m_Residents.OrderBy(e => e.ProVo.Health).ToList();
                        break;
                    case TitlePropertyType.Satiation:
                        neoResidents = m_Residents.OrderBy(e => e.ProVo.Satiation).ToList();
                        break;
                    case TitlePropertyType.Recreation:
                        neoResidents = m_Residents.OrderBy(e => e.ProVo.Recreation).ToList();
                        break;
                    case TitlePropertyType.Happiness:
                        neoResidents = m_Residents.OrderBy(e => e.ProVo.Happiness).ToList();
                        break;
                }

                break;
            case TitleSortingType.Lower:
                switch (propertyType)
                {
                    case TitlePropertyType.Id:
                        neoResidents = m_Residents.OrderByDescending(e => e.Id).ToList();
                        break;
                    case TitlePropertyType.Level:
                        neoResidents = m_Residents.OrderByDescending(e => e.Level).ToList();
                        break;
                    case TitlePropertyType.Energy:
                        neoResidents = m_Residents.OrderByDescending(e => e.ProVo.Energy).ToList();
                        break;
                    case TitlePropertyType.Health:
                        neoResidents = m_Residents.OrderByDescending(e => e.ProVo.Health).ToList();
                        break;
                    case TitlePropertyType.Satiation:
                        neoResidents = m_Residents.OrderByDescending(e => e.ProVo.Satiation).ToList();
                        break;
                    case TitlePropertyType.Recreation:
                        neoResidents = m_Residents.OrderByDescending(e => e.ProVo.Recreation).ToList();
                        break;
                    case TitlePropertyType.Happiness:
                        neoResidents = m_Residents.OrderByDescending(e => e.ProVo.Happiness).ToList();
                        break;
                }

                break;
        }

        if (null != neoResidents)
        {
            // The list is refilled in place rather than replaced, so the caller's list sees the
            // new order.
            m_Residents.Clear();
            m_Residents.AddRange(neoResidents);
        }

        // Only the clicked column keeps its arrow; every other title goes back to Normal.
        UpdateOtherTagState(propertyType);
        // Every row is rebuilt from scratch so that the row order and the ScrollIndex striping
        // both follow the new order.
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; i++)
        {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    private void UpdateOtherTagState(TitlePropertyType propertyType)
    {
        for (int i = 0; i < m_TagItems.Count; i++)
        {
            // Titles that match propertyType are left untouched, so passing a type that no title
            // has resets them all.
            if (m_TagItems[i].PropertyType != propertyType)
            {
                m_TagItems[i].SortingType = TitleSortingType.Normal;
            }
        }
    }

    private void TagClickHandler(ResidentTitleSortItem item)
    {
        // The cycle never returns to Normal: the first click on a title sorts ascending, the
        // second descending, the third ascending again, and so on.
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

        // The new state is set before sorting, because UpdateSorting reads it through the
        // arguments and the title's arrow already reflects it.
        UpdateSorting(item.PropertyType, item.SortingType);
    }

    public override void Hide()
    {
        // Null matches none of the titles opened in Init, so this resets all of them to Normal.
        UpdateOtherTagState(TitlePropertyType.Null);
        m_ScrollView.Clear();
        base.Hide();
    }
}
