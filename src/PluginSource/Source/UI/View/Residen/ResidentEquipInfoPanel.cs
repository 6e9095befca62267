/*
 * Shows a sortable table of residents and their equipment. There is one header tag per column
 * (name, level and seven equipment slots) and one scroll-view row per resident. Open takes the
 * resident list and fills the rows. Clicking a header runs TagClickHandler, which advances that
 * tag's state; UpdateSorting then reorders the shared m_Residents list, resets every other tag to
 * Normal and rebuilds all rows. Equipment columns sort through List.Sort with SortEquipRule, which
 * reads the slot and direction that SortEquipLevel stores in fields just before sorting. Hide
 * resets all tags and empties the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;
using System.Linq;

public class ResidentEquipInfoPanel : SubPanel
{
    /// <summary>
    /// Slot compared by SortEquipRule. While it is All, the rule returns 0 for every pair.
    /// SortEquipLevel overwrites it, and nothing here sets it back to All.
    /// </summary>
    private ItemType m_CurSortEquipType = ItemType.All;
    /// <summary>
    /// Direction multiplier for SortEquipRule: 1 sorts by ascending equipment level, -1 by
    /// descending.
    /// </summary>
    private int m_SortingFix = 1;
    /// <summary>
    /// Holds the same list object passed to Open, so sorting here reorders the caller's list too.
    /// </summary>
    private List<RiskerVo> m_Residents = new List<RiskerVo>();

    // UI控件
    private ResidentTitleSortItem m_NameTitle;
    private ResidentTitleSortItem m_LevelTitle;
    private ResidentTitleSortItem m_WeaponTitle;
    private ResidentTitleSortItem m_HatTitle;
    private ResidentTitleSortItem m_CoatTitle;
    private ResidentTitleSortItem m_GloveTitle;
    private ResidentTitleSortItem m_ShoeTitle;
    private ResidentTitleSortItem m_NecklaceTitle;
    private ResidentTitleSortItem m_RingTitle;

    /// <summary>
    /// Every header tag, so UpdateOtherTagState and Hide can reset all but one of them.
    /// </summary>
    private List<ResidentTitleSortItem> m_TagItems = new List<ResidentTitleSortItem>();
    private ScrollView<ResidentEquipItemSubPanel> m_ScrollView;

    protected override void Init()
    {
        base.Init();

        // 获取控件
        m_NameTitle = new ResidentTitleSortItem();
        m_LevelTitle = new ResidentTitleSortItem();
        m_WeaponTitle = new ResidentTitleSortItem();
        m_HatTitle = new ResidentTitleSortItem();
        m_CoatTitle = new ResidentTitleSortItem();
        m_GloveTitle = new ResidentTitleSortItem();
        m_ShoeTitle = new ResidentTitleSortItem();
        m_NecklaceTitle = new ResidentTitleSortItem();
        m_RingTitle = new ResidentTitleSortItem();

        m_NameTitle.SetDisplayObject(opLogicBase.GetGameObject("NameTitle"));
        m_LevelTitle.SetDisplayObject(opLogicBase.GetGameObject("LevelTitle"));
        m_WeaponTitle.SetDisplayObject(opLogicBase.GetGameObject("WeaponTitle"));
        m_HatTitle.SetDisplayObject(opLogicBase.GetGameObject("HatTitle"));
        m_CoatTitle.SetDisplayObject(opLogicBase.GetGameObject("CoatTitle"));
        m_GloveTitle.SetDisplayObject(opLogicBase.GetGameObject("GloveTitle"));
        m_ShoeTitle.SetDisplayObject(opLogicBase.GetGameObject("ShoeTitle"));
        m_NecklaceTitle.SetDisplayObject(opLogicBase.GetGameObject("NecklaceTitle"));
        m_RingTitle.SetDisplayObject(opLogicBase.GetGameObject("RingTitle"));

        // All nine tags share one handler. The tag passes itself, and its PropertyType picks the
        // column.
        Action<ResidentTitleSortItem> onClickTag = TagClickHandler;
        m_NameTitle.Open(TitlePropertyType.Id, onClickTag);
        m_LevelTitle.Open(TitlePropertyType.Level, onClickTag);
        m_WeaponTitle.Open(TitlePropertyType.Weapon, onClickTag);
        m_HatTitle.Open(TitlePropertyType.Hat, onClickTag);
        m_CoatTitle.Open(TitlePropertyType.Coat, onClickTag);
        m_GloveTitle.Open(TitlePropertyType.Glove, onClickTag);
        m_ShoeTitle.Open(TitlePropertyType.Shoe, onClickTag);
        m_NecklaceTitle.Open(TitlePropertyType.Necklace, onClickTag);
        m_RingTitle.Open(TitlePropertyType.Ring, onClickTag);

        m_TagItems.Add(m_NameTitle);
        m_TagItems.Add(m_LevelTitle);
        m_TagItems.Add(m_WeaponTitle);
        m_TagItems.Add(m_HatTitle);
        m_TagItems.Add(m_CoatTitle);
        m_TagItems.Add(m_GloveTitle);
        m_TagItems.Add(m_ShoeTitle);
        m_TagItems.Add(m_NecklaceTitle);
        m_TagItems.Add(m_RingTitle);

        ScrollRect scroll = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject scrollGo = opLogicBase.GetGameObject("ActorInfo");
        m_ScrollView = new ScrollView<ResidentEquipItemSubPanel>();
        m_ScrollView.Init(scroll, scrollGo);
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a List<RiskerVo>; a missing or differently typed argument throws here.
        m_Residents = (List<RiskerVo>)arg[0];

        base.Open(arg);

        // Rows are rebuilt from scratch so the view matches the order of m_Residents.
        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; ++i) {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// Reorders m_Residents for the clicked column, then rebuilds every row. For Id and Level, any
    /// state other than Lower sorts ascending. Equipment columns go to SortEquipLevel, which leaves
    /// the order alone for Null. Either way the other tags are reset and the rows refilled.
    /// </summary>
    private void UpdateSorting(TitlePropertyType propertyType, TitleSortingType sortingType)
    {
        List<RiskerVo> sortList = null;
        switch (propertyType) {
        case TitlePropertyType.Id:
            // OrderBy and OrderByDescending are stable, so residents with equal keys keep their
            // previous relative order. The sorted copy is made first because m_Residents is
            // cleared before it is refilled.
            sortList = sortingType == TitleSortingType.Lower ? m_Residents.OrderByDescending(e => e.Id).ToList() : m_Residents.OrderBy(e => e.Id).ToList();
            m_Residents.Clear();
            m_Residents.AddRange(sortList);
            break;
        case TitlePropertyType.Level:
            sortList = sortingType == TitleSortingType.Lower ? m_Residents.OrderByDescending(e => e.Level).ToList() : m_Residents.OrderBy(e => e.Level).ToList();
            m_Residents.Clear();
            m_Residents.AddRange(sortList);
            break;
        case TitlePropertyType.Weapon:
            SortEquipLevel(m_Residents, ItemType.Weapon, sortingType);
            break;
        case TitlePropertyType.Hat:
            SortEquipLevel(m_Residents, ItemType.Hat, sortingType);
            break;
        case TitlePropertyType.Coat:
            SortEquipLevel(m_Residents, ItemType.Coat, sortingType);
            break;
        case TitlePropertyType.Glove:
            SortEquipLevel(m_Residents, ItemType.Glove, sortingType);
            break;
        case TitlePropertyType.Shoe:
            SortEquipLevel(m_Residents, ItemType.Shoe, sortingType);
            break;
        case TitlePropertyType.Necklace:
            SortEquipLevel(m_Residents, ItemType.Necklace, sortingType);
            break;
        case TitlePropertyType.Ring:
            SortEquipLevel(m_Residents, ItemType.Ring, sortingType);
            break;
        }

        UpdateOtherTagState(propertyType);

        m_ScrollView.Clear();
        for (int i = 0; i < m_Residents.Count; ++i) {
            m_ScrollView.AddElm(m_Residents[i]);
        }
    }

    /// <summary>
    /// Sorts the list in place by the level of the item equipped in the given slot. The slot and
    /// direction go into fields first because List.Sort hands only two residents to SortEquipRule.
    /// List.Sort is not stable, so residents tied on level may swap places between clicks.
    /// </summary>
    private void SortEquipLevel(List<RiskerVo> list, ItemType type, TitleSortingType sortingType)
    {
        if (sortingType == TitleSortingType.Null) {
            return;
        }

        m_CurSortEquipType = type;
        if (sortingType == TitleSortingType.Upper) {
            m_SortingFix = 1;
        } else {
            m_SortingFix = -1;
        }

        list.Sort(SortEquipRule);
    }

    /// <summary>
    /// Comparer for List.Sort, where a negative result puts a before b. A resident with nothing in
    /// the slot counts as lower than any equipped one, and two empty slots tie. Example with weapon
    /// levels 5, empty and 3: with m_SortingFix 1 the order is empty, 3, 5; with -1 the signs flip
    /// and it becomes 5, 3, empty.
    /// </summary>
    public int SortEquipRule(RiskerVo a, RiskerVo b)
    {
        if (m_CurSortEquipType == ItemType.All) {
            return 0;
        }

        // Equips is indexed by the numeric value of ItemType, so that value must be a valid slot
        // index.
        ItemVo aEquip = a.Equips[(int)m_CurSortEquipType];
        ItemVo bEquip = b.Equips[(int)m_CurSortEquipType];
        if (aEquip == null || bEquip == null)
        {
            if (aEquip == null && bEquip == null) {
                return 0;
            } else if (aEquip == null) {
                return -1 * m_SortingFix;
            } else {
                return m_SortingFix;
            }
        }
        // Levels come from the item config looked up by item Id, not from the ItemVo itself.
        Items.ItemConfigLO aConfigLO = Items.ItemConfigLO.Get(aEquip.Id);
        Items.ItemConfigLO bConfigLO = Items.ItemConfigLO.Get(bEquip.Id);
        if (aConfigLO.Level < bConfigLO.Level) {
            return -1 * m_SortingFix;
        } else if (aConfigLO.Level > bConfigLO.Level) {
            return m_SortingFix;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Sets every tag except the one for propertyType to Normal; the matching tag keeps its state.
    /// </summary>
    private void UpdateOtherTagState(TitlePropertyType propertyType)
    {
        for (int i = 0; i < m_TagItems.Count; ++i) {
            if (m_TagItems[i].PropertyType != propertyType) {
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
        // No tag is opened with TitlePropertyType.Null, so passing it resets all nine tags to
        // Normal for the next Open.
        UpdateOtherTagState(TitlePropertyType.Null);

        m_ScrollView.Clear();

        base.Hide();
    }
}
