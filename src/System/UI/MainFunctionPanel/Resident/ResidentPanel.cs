/*
 * Hosts the resident overview, where a row of page tabs switches between five info sub panels.
 * Each sub panel is fed the same resident list, which is read from the risker store on every Open.
 * Init builds the tab group and binds each sub panel, hidden, to its content object. Open reloads
 * the residents, builds the tabs and selects one. The tab group's select handler routes the choice
 * to RefreshPageType, which shows one sub panel. Closing by button or by background hides all sub
 * panels once the close animation has finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class ResidentPanel : Panel
{
    #region UI
    private GameObject m_CloseBg;
    private GameObject m_CloseBtnGo;

    private ToggleGroups<ResidentPageTypeToggleItemSubPanel> m_Toggle;
    #endregion

    private ResidentPageType m_PageType;
    /// <summary>
    /// Sets the tab order, so a type's position in this list is its tab index.
    /// </summary>
    private readonly List<ResidentPageType> m_ValidPageTypes;

    /// <summary>
    /// A new list is built on each Open and passed by reference to whichever sub panel is shown. A
    /// sub panel that reorders it in place therefore changes the order the other pages receive
    /// until the next Open.
    /// </summary>
    private List<RiskerVo> m_Residents;

    #region SubPanel
    private ResidentAbilityInfoPanel m_AbilityInfoPanel;
    private ResidentPropertyInfoPanel m_PropertyInfoPanel;
    private ResidentSurvivalInfoPanel m_SurvivalInfoPanel;
    private ResidentNatureInfoPanel m_NatureInfoPanel;
    private ResidentEquipInfoPanel m_EquipInfoPanel;
    #endregion

    public ResidentPanel()
    {
        var list = new List<ResidentPageType>();
        list.Add(ResidentPageType.Ability);
        list.Add(ResidentPageType.Property);
        list.Add(ResidentPageType.Survival);
        list.Add(ResidentPageType.Nature);
        list.Add(ResidentPageType.Equip);

        m_ValidPageTypes = list;
    }

    public override void Init(global::System.Type uiType)
    {
        base.Init(uiType);

        #region UI
        m_CloseBtnGo = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        var toggleRoot = opLogicBase.GetComponent<Transform>("ToggleBtns");
        var toggleGo = opLogicBase.GetGameObject("ToggleItem");
        // The ToggleItem object is hidden before it is handed, with its parent, to the tab group.
        toggleGo.SetActive(false);
        m_Toggle = new ToggleGroups<ResidentPageTypeToggleItemSubPanel>();
        m_Toggle.Init(toggleRoot, toggleGo);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);
        #endregion

        // Each sub panel is bound to its content object and hidden at once, so none shows until a
        // tab is selected.
        var abilityContent = opLogicBase.GetGameObject("AbilityContent");
        m_AbilityInfoPanel = new ResidentAbilityInfoPanel();
        m_AbilityInfoPanel.SetDisplayObject(abilityContent);
        m_AbilityInfoPanel.Hide();

        var property = opLogicBase.GetGameObject("PropertyContent");
        m_PropertyInfoPanel = new ResidentPropertyInfoPanel();
        m_PropertyInfoPanel.SetDisplayObject(property);
        m_PropertyInfoPanel.Hide();

        var survivalContent = opLogicBase.GetGameObject("SurvivalContent");
        m_SurvivalInfoPanel = new ResidentSurvivalInfoPanel();
        m_SurvivalInfoPanel.SetDisplayObject(survivalContent);
        m_SurvivalInfoPanel.Hide();

        var natureContent = opLogicBase.GetGameObject("NatureContent");
        m_NatureInfoPanel = new ResidentNatureInfoPanel();
        m_NatureInfoPanel.SetDisplayObject(natureContent);
        m_NatureInfoPanel.Hide();

        var equipContent = opLogicBase.GetGameObject("EquipContent");
        m_EquipInfoPanel = new ResidentEquipInfoPanel();
        m_EquipInfoPanel.SetDisplayObject(equipContent);
        m_EquipInfoPanel.Hide();
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);

        // The store's values are copied into a fresh list, whose order follows the store's
        // enumeration until a sub panel sorts it.
        m_Residents = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerStore().Values.ToList();

        int selectIndex = 0;
        int index = 0;
        // Tabs are added only while the group is empty, and during that first build selectIndex
        // points at the tab for m_PageType. On later opens the loop is skipped and selectIndex
        // stays 0, which selects the first tab added.
        if (m_Toggle.Count <= 0)
        {
            for (int i = 0; i < m_ValidPageTypes.Count; i++)
            {
                if (m_ValidPageTypes[i] == m_PageType)
                {
                    selectIndex = index;
                }

                m_Toggle.AddElm(m_ValidPageTypes[i]);
                ++index;
            }
        }

        m_Toggle.SetSelectElm(selectIndex);
    }

    private void ToggleSelectHandler(ResidentPageTypeToggleItemSubPanel item)
    {
        RefreshPageType(item.PageType);
    }

    private void RefreshPageType(ResidentPageType type)
    {
        // The chosen type is remembered here; Open uses it to pick the starting tab only when the
        // tabs are first built.
        m_PageType = type;
        // Each case opens exactly one sub panel with m_Residents and hides the other four; an
        // unlisted type changes nothing.
        switch (type)
        {
            case ResidentPageType.Ability:
                m_AbilityInfoPanel.Open(m_Residents);
                m_PropertyInfoPanel.Hide();
                m_SurvivalInfoPanel.Hide();
                m_NatureInfoPanel.Hide();
                m_EquipInfoPanel.Hide();
                break;
            case ResidentPageType.Property:
                m_AbilityInfoPanel.Hide();
                m_PropertyInfoPanel.Open(m_Residents);
                m_SurvivalInfoPanel.Hide();
                m_NatureInfoPanel.Hide();
                m_EquipInfoPanel.Hide();
                break;
            case ResidentPageType.Survival:
                m_AbilityInfoPanel.Hide();
                m_PropertyInfoPanel.Hide();
                m_SurvivalInfoPanel.Open(m_Residents);
                m_NatureInfoPanel.Hide();
                m_EquipInfoPanel.Hide();
                break;
            case ResidentPageType.Nature:
                m_AbilityInfoPanel.Hide();
                m_PropertyInfoPanel.Hide();
                m_SurvivalInfoPanel.Hide();
                m_NatureInfoPanel.Open(m_Residents);
                m_EquipInfoPanel.Hide();
                break;
            case ResidentPageType.Equip:
                m_AbilityInfoPanel.Hide();
                m_PropertyInfoPanel.Hide();
                m_SurvivalInfoPanel.Hide();
                m_NatureInfoPanel.Hide();
                m_EquipInfoPanel.Open(m_Residents);
                break;
            default:
                break;
        }
    }

    #region Event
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

    /// <summary>
    /// Bound to both the close button and the background area, so a click outside the content also
    /// closes the panel.
    /// </summary>
    private void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }
    #endregion

    protected override void CloseAnimationDoneHandler()
    {
        // Sub panels are hidden only after the close animation, and before the base handler runs,
        // so they stay visible while the panel animates out.
        m_AbilityInfoPanel.Hide();
        m_PropertyInfoPanel.Hide();
        m_SurvivalInfoPanel.Hide();
        m_NatureInfoPanel.Hide();
        m_EquipInfoPanel.Hide();

        base.CloseAnimationDoneHandler();
    }

    public override bool IsPauseTime
    {
        get { return true; }
    }
}
