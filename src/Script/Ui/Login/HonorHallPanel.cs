/*
 * Shows the saved record for each game mode behind a row of tabs. The constructor fixes the mode
 * order. Init clones one tab per mode into a ToggleGroups and hooks its selection to
 * ToggleSelectHandler. Open selects the tab for the requested mode, or for the mode last viewed.
 * Selecting a tab looks up the cached record and the mode config, then either fills the stat texts
 * or shows the empty placeholder.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Common;
using UnityEngine.EventSystems;

public class HonorHallPanel : Panel
{
    GameObject m_CloseBg;
    GameObject m_CloseBtn;
    ToggleGroups<HonorHallToggleItem> m_Toggle;
    /// <summary>
    /// Tab order: the tab at index i shows m_PageTypes[i], which is how Open turns a mode into a
    /// tab index.
    /// </summary>
    List<GameModeType> m_PageTypes;

    /// <summary>
    /// The last mode shown, kept across closes so that Open without arguments returns to it.
    /// </summary>
    GameModeType m_PageType;


    GameObject m_RootInfo;
    GameObject m_EmptyDescGo;

    AdvancedText m_NameText;
    AdvancedText m_LevelText;
    AdvancedText m_BuildAmountText;
    AdvancedText m_KillEnemyText;
    AdvancedText m_PassDayText;
    AdvancedText m_CostGoldText;
    AdvancedText m_VisitAmountText;
    AdvancedText m_CostResearchText;
    AdvancedText m_ResidentText;



    public HonorHallPanel()
    {
        // Filled in the constructor so that the list exists before Init iterates over it to build
        // the tabs.
        List<GameModeType> list = new List<GameModeType>();
        list.Add(GameModeType.Easy);
        list.Add(GameModeType.Normal);
        list.Add(GameModeType.Hard);
        list.Add(GameModeType.Hell);
        m_PageTypes = list;

    }
    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");

        Transform toggleBox = opLogicBase.GetComponent<Transform>("ToggleBtns");
        GameObject toggleItemGo = opLogicBase.GetGameObject("ToggleItem");
        // The template stays hidden; the toggle group builds the visible tabs from it.
        toggleItemGo.SetActive(false);
        m_Toggle = new ToggleGroups<HonorHallToggleItem>();
        m_Toggle.Init(toggleBox, toggleItemGo);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);
        for (int i = 0; i < m_PageTypes.Count; i++)
        {
            // Each tab receives its mode as arg[0] of HonorHallToggleItem.Open.
            m_Toggle.AddElm(new object[] { m_PageTypes[i] });
        }

        m_RootInfo = opLogicBase.GetGameObject("RootInfo");
        m_EmptyDescGo = opLogicBase.GetGameObject("EmptyDesc");

        m_NameText = opLogicBase.GetComponent<AdvancedText>("TownNameText");
        m_LevelText = opLogicBase.GetComponent<AdvancedText>("TownLevelValueText");
        m_BuildAmountText = opLogicBase.GetComponent<AdvancedText>("BuildValueText");
        m_KillEnemyText = opLogicBase.GetComponent<AdvancedText>("KillEnemyValueText");
        m_PassDayText = opLogicBase.GetComponent<AdvancedText>("PassDayValueText");
        m_CostGoldText = opLogicBase.GetComponent<AdvancedText>("GoldValueText");
        m_VisitAmountText = opLogicBase.GetComponent<AdvancedText>("VisitValueText");
        m_CostResearchText = opLogicBase.GetComponent<AdvancedText>("ResearchValueText");
        m_ResidentText = opLogicBase.GetComponent<AdvancedText>("ResidentValueText");


    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // Without args the previous page stays; on the first open that is the enum's default
        // value.
        if (args != null)
        {
            m_PageType = (GameModeType)args[0];
        }
        int index = m_PageTypes.IndexOf(m_PageType);
        m_Toggle.SetSelectElm(index);
    }


    private void ToggleSelectHandler(HonorHallToggleItem item)
    {
        RefreshProduceType(item.PageType);
    }

    private void RefreshProduceType(GameModeType type)
    {
        m_PageType = type;

        UserRecordVo vo = Singleton<UserCacheMananger>.Instance.GetUserRecordVo(type);
        GameModeConfigLO lo = UserModel.Instance.GetGameModeLo(type);
        // A record counts only once its days reach the mode's PassCondition. With a condition of
        // 30, a 25-day record shows the empty placeholder, as does a mode with no record.
        if (vo != null && vo.PassDay >= lo.PassCondition)
        {
            m_NameText.text = vo.Name;
            m_LevelText.text = vo.Level.ToString();
            m_BuildAmountText.text = vo.BuildAmount.ToString();
            m_VisitAmountText.text = vo.VisitAmount.ToString();
            m_KillEnemyText.text = vo.KillEnemy.ToString();
            m_PassDayText.text = vo.PassDay.ToString();
            // Gold and research are shown as magnitudes, so a stored negative total displays the
            // same as the matching positive one.
            m_CostGoldText.text = StringUtils.GetSimpleValue(Mathf.Abs(vo.Gold), false, false);
            m_CostResearchText.text = StringUtils.GetSimpleValue(Mathf.Abs(vo.Research), false, false);
            // Rendered as current over maximum, e.g. "12/20".
            m_ResidentText.text = vo.Resident + "/" + vo.ResidentMax;
            m_RootInfo.SetActive(true);
            m_EmptyDescGo.SetActive(false);
        }
        else
        {
            m_RootInfo.SetActive(false);
            m_EmptyDescGo.SetActive(true);
        }
    }
    protected override void AddEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = null;
        UIEventListener.Get(m_CloseBtn, "Close_Page").onClick = null;
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        UIManager.Instance.Close(this.GetType());
    }

    public override bool IsPauseTime
    {
        get
        {
            return true;
        }
    }
}

/// <summary>
/// Tab for one mode in the honor hall: it shows the mode's name and draws the selected state
/// through text colour, background alpha and an arrow.
/// </summary>
public class HonorHallToggleItem : SubPanel, IToggleElm
{
    private static readonly Color SelectTextColor = new Color(0.796f, 20.945f, 1);
    private static readonly Color UnSelectTextColor = new Color(0.6f, 0.6f, 0.6f, 0.6f);
    private static readonly Color SelectBgColor = new Color(1, 1, 1, 1);
    private static readonly Color UnSelectBgColor = new Color(1, 1, 1, 0.2f);

    Text m_NameText;

    Image m_ImageBg;
    RawImage m_Arrow;
    bool m_IsSelect;

    GameModeType m_PageType;

    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<Text>("ToggleItemText");
        // The background Image sits on the tab's root object, not on a named child.
        m_ImageBg = this.DisplayObject.GetComponent<Image>();
        m_Arrow = opLogicBase.GetComponent<RawImage>("ToggleArrow");

    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // arg[0] must be a GameModeType; the tab label comes from that mode's config name.
        m_PageType = (GameModeType)arg[0];
        GameModeConfigLO lo = UserModel.Instance.GetGameModeLo(m_PageType);
        m_NameText.text = lo.Name;
        IsSelect = false;
    }

    /// <summary>
    /// 是否选中
    /// </summary>
    public bool IsSelect
    {
        set
        {
            m_IsSelect = value;
            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            m_ImageBg.color = m_IsSelect ? SelectBgColor : UnSelectBgColor;
            // The arrow is visible only on the selected tab, and unselected tabs also get a
            // 0.2-alpha background.
            m_Arrow.gameObject.SetActive(m_IsSelect);
        }
        get
        {
            return m_IsSelect;
        }
    }

    /// <summary>
    /// Read by the panel's select handler to choose which mode's record to show.
    /// </summary>
    public GameModeType PageType
    {
        get
        {
            return m_PageType;
        }
    }
}
