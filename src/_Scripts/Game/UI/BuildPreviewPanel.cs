/*
 * Build menu: page-type tabs above a scrolling list of building cards. BuildPreviewPanel groups
 * building configs of five page types once in Init. Each Open it rebuilds one tab per stored type
 * and selects the requested or last shown type, which defaults to Live. Choosing a tab fills the
 * list with that page's unlocked buildings, followed by locked ones that pass IsUnlockBuilds on
 * their Parents, each group ordered by Sort. Each card shows a pooled building skin that is grayed
 * with a suffix while locked. Clicking a locked card asks to spend research points to unlock it;
 * otherwise it starts road building, dismantling or a build preview.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 建筑类型选择
/// </summary>
public class BuildPageTypeToggleItemSubPanel : SubPanel, IToggleElm
{
    /// <summary>
    /// Tab colours: a text tint for each state, and a background that is opaque when selected and
    /// at 0.2 alpha when not.
    /// </summary>
    private static readonly Color SelectTextColor = new Color(0.796f, 20.945f, 1);
    private static readonly Color UnSelectTextColor = new Color(0.701f, 0.796f, 0.914f);
    private static readonly Color SelectBgColor = new Color(1, 1, 1, 1);
    private static readonly Color UnSelectBgColor = new Color(1, 1, 1, 0.2f);

    private Text m_NameText;
    private Image m_ImageBg;
    private RawImage m_Arrow;

    private bool m_IsSelect;
    private BuildPageType m_PageType;

    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<Text>("ToggleItemText");
        m_ImageBg = DisplayObject.GetComponent<Image>();
        m_Arrow = opLogicBase.GetComponent<RawImage>("ToggleArrow");
    }

    /// <summary>
    /// arg[0] is the BuildPageType. Every tab starts unselected; selection is applied afterwards
    /// through IsSelect.
    /// </summary>
    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_PageType = (BuildPageType)arg[0];
        Refresh();
        IsSelect = false;
    }

    public override void Refresh()
    {
        string text = "";
        // A page type outside these five cases leaves the label empty.
        switch (m_PageType)
        {
            case BuildPageType.Base:
                text = "基础";
                break;
            case BuildPageType.Live:
                text = "生活";
                break;
            case BuildPageType.Produce:
                text = "生产";
                break;
            case BuildPageType.Shop:
                text = "商店";
                break;
            case BuildPageType.Other:
                text = "其他";
                break;
        }
        m_NameText.text = text;
    }

    /// <summary>
    /// Setting the value also restyles the text, the background and the arrow, so the visuals
    /// always follow the stored state.
    /// </summary>
    public bool IsSelect
    {
        get
        {
            return m_IsSelect;
        }
        set
        {
            m_IsSelect = value;
            m_NameText.color = m_IsSelect ? SelectTextColor : UnSelectTextColor;
            m_ImageBg.color = m_IsSelect ? SelectBgColor : UnSelectBgColor;
            m_Arrow.gameObject.SetActive(m_IsSelect);
        }
    }

    public BuildPageType PageType
    {
        get { return m_PageType; }
    }

}

/// <summary>
/// One building card. It holds a pooled skin whose sorting is given by the panel and can be updated
/// later.
/// </summary>
public class BuildPreviewItemSubPanel : SubPanel
{
    private Map.BuildConfigLO m_Lo;
    private string m_SortLayerName;
    private int m_SortingOrder;
    private Text m_NameText;

    public ImageGrayFx m_GrayFx;
    private Transform m_BuildSkinContainer;
    private BuildSkin m_Skin;

    protected override void Init()
    {
        base.Init();
        m_GrayFx = m_DisplayObject.GetComponent<ImageGrayFx>();
        m_NameText = opLogicBase.GetGameObject("BuildNameText").GetComponent<Text>();
        m_BuildSkinContainer = opLogicBase.GetGameObject("BuildSkinContainer").transform;
    }

    /// <summary>
    /// Arguments in order: building config, sorting layer name, sorting order, matching
    /// BuildPreviewPanel's AddElm call.
    /// </summary>
    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_Lo = (Map.BuildConfigLO)arg[0];
        m_SortLayerName = (string)arg[1];
        m_SortingOrder = (int)arg[2];
        Update();
    }

    /// <summary>
    /// Rebuilds the card on each Open. Any previous skin goes back to the pool before a new one is
    /// taken, so a reused card never holds two skins.
    /// </summary>
    private void Update()
    {
        m_NameText.text = m_Lo.Name;

        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }

        if (m_Skin == null)
        {
            m_Skin = Singleton<PoolManager>.Instance.Impl<BuildSkin>();
        }

        SkinVo skinVo = new SkinVo();
        skinVo.PrefabName = m_Lo.PrefabName;
        m_Skin.Init(skinVo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
        m_Skin.Layer = 5;
        m_Skin.SortLayerName = m_SortLayerName;
        m_Skin.SortingOrder = m_SortingOrder;
        m_Skin.Direction = DirectionType.RightDown;
        m_Skin.Scale = 160;
        m_Skin.IsUnderMask = true;

        // Locked buildings get a gray skin, the gray image effect and a coloured suffix on the
        // name. Unlocked ones switch both effects off explicitly, because a reused card may still
        // be gray from its last use.
        if (Model<BuildModel, BuildModelEventType>.Instance.IsUnlockBuild(m_Lo.id))
        {
            m_Skin.IsGray = false;
            m_GrayFx.enabled = false;
        }
        else
        {
            m_Skin.IsGray = true;
            m_GrayFx.enabled = true;
            m_NameText.text += ColorUtils.SetTextColor("(未解锁)", "#FF3300");
        }
    }

    /// <summary>
    /// Stores the values as well as applying them, so a later Update builds the skin with the new
    /// sorting.
    /// </summary>
    public void UpdateSortHandler(string sortLayerName, int sortingOrder)
    {
        m_SortLayerName = sortLayerName;
        m_SortingOrder = sortingOrder;

        if (m_Skin != null)
        {
            m_Skin.SortLayerName = m_SortLayerName;
            m_Skin.SortingOrder = m_SortingOrder;
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(DisplayObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(DisplayObject).onClick = null;
        base.RemoveEvent();
    }

    private void ClickHandler(PointerEventData data)
    {
        // Locked: shows a yes/no alert with the research cost and hands the build id to the
        // confirm handler; the click does nothing else.
        if (!Model<BuildModel, BuildModelEventType>.Instance.IsUnlockBuild(m_Lo.id))
        {
            AlertPanel.Alert(AlertPanelType.YesOrNo, "解锁建筑需要消耗" + m_Lo.ResearchCost + "科技点").AddSureHandler(SureUnlockBuildHandler, m_Lo.id);
            return;
        }

        // Road and dismantle entries start their own tools instead of a building preview.
        switch (m_Lo.Type)
        {
            case BuildType.Road:// 开启修建道路
                Singleton<BuildRoadManager>.Instance.StartBuildRoad();
                return;
            case BuildType.Dismantle://拆除
                Singleton<DismantleManager>.Instance.StartDismantle();
                return;
        }

        Singleton<BuildPreviewManager>.Instance.PreviewBuild(m_Lo.id);
    }

    private void SureUnlockBuildHandler(params object[] args)
    {
        // The id arrives boxed, exactly as given to AddSureHandler, and must unbox as int.
        int buildId = (int)args[0];
        Model<BuildModel, BuildModelEventType>.Instance.UnlockBuild(buildId);
    }

    public Map.BuildConfigLO Lo
    {
        get { return m_Lo; }
    }

    public override void Hide()
    {
        // A hidden card returns its skin to the pool; Open takes a new one.
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }

        base.Hide();
    }
}

public class BuildPreviewPanel : Panel
{
    private GameObject m_CloseBg;
    private GameObject m_CloseBtnGo;

    private ToggleGroups<BuildPageTypeToggleItemSubPanel> m_Toggle;
    private ScrollView<BuildPreviewItemSubPanel> m_ScrollView;

    /// <summary>
    /// Buildings grouped by page type, filled once from the config table. m_PageType also remembers
    /// the last tab shown, so Open without args returns to it.
    /// </summary>
    private Dictionary<BuildPageType, List<Map.BuildConfigLO>> m_BuildStore;
    private BuildPageType m_PageType = BuildPageType.Live;

    /// <summary>
    /// Only these five page types get tabs; configs with any other page type never enter
    /// m_BuildStore.
    /// </summary>
    private List<BuildPageType> m_VaildPageTypes;

    public BuildPreviewPanel()
    {
        m_BuildStore = new Dictionary<BuildPageType, List<Map.BuildConfigLO>>();
        List<BuildPageType> validPageTypes = new List<BuildPageType>();
        validPageTypes.Add(BuildPageType.Base);
        validPageTypes.Add(BuildPageType.Live);
        validPageTypes.Add(BuildPageType.Produce);
        validPageTypes.Add(BuildPageType.Shop);
        validPageTypes.Add(BuildPageType.Other);
        m_VaildPageTypes = validPageTypes;
    }

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_CloseBtnGo = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");

        Transform toggleTransform = opLogicBase.GetComponent<Transform>("ToggleBtns");
        GameObject toggleItem = opLogicBase.GetGameObject("ToggleItem");
        toggleItem.SetActive(false);
        m_Toggle = new ToggleGroups<BuildPageTypeToggleItemSubPanel>();
        m_Toggle.Init(toggleTransform, toggleItem);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);

        ScrollRect sv = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemTemp = opLogicBase.GetGameObject("BuildItem");
        itemTemp.SetActive(false);
        m_ScrollView = new ScrollView<BuildPreviewItemSubPanel>();
        m_ScrollView.Init(sv, itemTemp, null, -1);

        InitBuildStore();
    }

    private void InitBuildStore()
    {
        // Filled only while empty, so calling Init again does not duplicate entries.
        if (m_BuildStore.Count <= 0)
        {
            var iter = Map.BuildConfigLO.Dictionary.GetEnumerator();
            while (iter.MoveNext())
            {
                if (!m_VaildPageTypes.Contains(iter.Current.Value.PageType)) continue;

                if (!m_BuildStore.ContainsKey(iter.Current.Value.PageType))
                {
                    m_BuildStore.Add(iter.Current.Value.PageType, new List<Map.BuildConfigLO>());
                }
                m_BuildStore[iter.Current.Value.PageType].Add(iter.Current.Value);
            }
            iter.Dispose();
        }
    }

    public override void Open(object[] args = null)
    {
        // Tabs are rebuilt on each Open in the dictionary's enumeration order, and selectIndex
        // counts along that same enumeration, so it points at the tab for m_PageType. If that type
        // has no buildings it has no key; selectIndex stays 0 and the first tab is chosen.
        if (m_BuildStore.Count > 0)
        {
            m_Toggle.Clear();

            if (args != null)
            {
                m_PageType = (BuildPageType)args[0];
            }

            int index = 0;
            int selectIndex = 0;
            var iter = m_BuildStore.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Key == m_PageType)//选中类型的索引
                {
                    selectIndex = index;
                }
                m_Toggle.AddElm(iter.Current.Key);
                index++;
            }
            iter.Dispose();

            m_Toggle.SetSelectElm(selectIndex);
        }

        base.Open(args);
    }

    private void ToggleSelectHandler(BuildPageTypeToggleItemSubPanel item)
    {
        RefreshProduceType(item.PageType);
    }

    //刷新建筑类型菜单
    private void RefreshProduceType(BuildPageType type)
    {
        // Clears and refills the list for one page. A building that is neither unlocked nor passes
        // IsUnlockBuilds on its Parents is not listed.
        m_PageType = type;
        m_ScrollView.Clear();
        if (m_BuildStore.ContainsKey(type))
        {
            List<Map.BuildConfigLO> result = new List<Map.BuildConfigLO>();

            List<Map.BuildConfigLO> unlockBuilds = null;
            List<Map.BuildConfigLO> validBuilds = null;

            List<Map.BuildConfigLO> los = m_BuildStore[type];
            int build_los_count = los.Count;
            for (int j = 0; j < build_los_count; j++)
            {
                Map.BuildConfigLO lo = los[j];
                if (Model<BuildModel, BuildModelEventType>.Instance.IsUnlockBuild(lo.id))
                {
                    if (unlockBuilds == null)
                    {
                        unlockBuilds = new List<Map.BuildConfigLO>();
                    }
                    unlockBuilds.Add(lo);
                }
                else if (Model<BuildModel, BuildModelEventType>.Instance.IsUnlockBuilds(lo.Parents))
                {
                    if (validBuilds == null)
                    {
                        validBuilds = new List<Map.BuildConfigLO>();
                    }
                    validBuilds.Add(lo);
                }
            }

            // Unlocked buildings come first, then locked but available ones, each sorted by
            // ascending Sort. For example, unlocked Sort 3 and 1 with locked Sort 2 gives the
            // order 1, 3, 2.
            if (unlockBuilds != null)//已解锁的在前面
            {
                unlockBuilds = unlockBuilds.OrderBy(p => p.Sort).ToList();
                result.AddRange(unlockBuilds);
            }


            if (validBuilds != null)// 未解锁的在后面
            {
                validBuilds = validBuilds.OrderBy(p => p.Sort).ToList();
                result.AddRange(validBuilds);
            }

            for (int j = 0; j < result.Count; j++)
            {
                // LayerSort + 1 draws item skins just above the panel; SortUpdateHandler applies
                // the same offset again when LayerSort changes.
                m_ScrollView.AddElm(result[j], "UI", LayerSort + 1);
            }
        }
        // Asks the guide model to update on the next frame, after the new items have been added.
        Model<GuideModel, GuideModelEventType>.Instance.UpdateAtNextFrame();
    }

    protected override void SortUpdateHandler()
    {
        base.SortUpdateHandler();
        if (m_ScrollView != null && m_ScrollView.Count > 0)
        {
            int size = m_ScrollView.Count;
            for (int i = 0; i < size; i++)
            {
                BuildPreviewItemSubPanel item = m_ScrollView.GetElm(i);
                item.UpdateSortHandler("UI", LayerSort + 1);
            }
        }
    }

    protected override void AddEvent()
    {
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.BuildUnlockUpdate, BuildUnlockUpdateHandler);
        UIEventListener.Get(m_CloseBtnGo).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
    }

    protected override void RemoveEvent()
    {
        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.BuildUnlockUpdate, BuildUnlockUpdateHandler);
        UIEventListener.Get(m_CloseBtnGo).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
        base.RemoveEvent();
    }

    private void BuildUnlockUpdateHandler(IEventListener<BuildModelEventType> target, object args)
    {
        // args must be a boxed int build id. Only an unlock on the page currently shown rebuilds
        // the list; other pages pick up the change when their tab is next selected.
        int buildId = (int)args;
        Map.BuildConfigLO lo = Map.BuildConfigLO.Get(buildId);

        if (lo.PageType == m_PageType)
        {
            RefreshProduceType(lo.PageType);
        }
    }

    private void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(this.GetType(), false);
    }

    /// <summary>
    /// 是否当前标签
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsTag(BuildPageType type)
    {
        // Compares against the last page type shown or requested on Open.
        return m_PageType == type;
    }

    /// <summary>
    /// 或取页签
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public GameObject GetPagTag(BuildPageType type)
    {
        // Returns the display object of the tab for the given page type, or null when no such tab
        // exists.
        if (m_Toggle != null)
        {
            for (int index = 0; index < m_Toggle.Count; index++)
            {
                BuildPageTypeToggleItemSubPanel item = m_Toggle.GetElm(index);
                if (item.PageType == type) return item.DisplayObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 或取建筑
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public GameObject GetBuild(int id)
    {
        // Searches only the cards currently in the list, which belong to the shown page; returns
        // null when the building is not among them.
        if (m_ScrollView != null)
        {
            Map.BuildConfigLO lo = Map.BuildConfigLO.Get(id);
            int size = m_ScrollView.Count;

            for (int i = 0; i < size; i++)
            {
                BuildPreviewItemSubPanel item = m_ScrollView.GetElm(i);
                if (item.Lo.id == id) return item.DisplayObject;
            }
        }

        return null;
    }
}
