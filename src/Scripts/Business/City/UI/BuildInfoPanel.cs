/*
 * Detail popup for one placed building, opened with its long id. Open resolves the BuildProxy from
 * BuildModel and groups the building's production configs by type. Refresh then draws the model,
 * one tab per production type, the production list for the selected tab, and the maintenance,
 * storage, worker and export state. Afterwards, listeners on BuildModel and on the proxy keep each
 * section current, and removal of this building closes the panel. Close returns the pooled skins
 * and drops the proxy but keeps m_BuildId, which SelectCallback needs to find the building after
 * the worker picker has closed this panel.
 */
using Actor;
using Map;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

public class BuildInfoPanel : Panel
{
    //生产数据存储
    private Dictionary<ProduceType, List<ProduceConfigLO>> m_ProduceStore = new Dictionary<ProduceType, List<ProduceConfigLO>>();
    /// <summary>
    /// Used to look up the proxy, and to test on any build removal whether the removed building is
    /// the one shown here.
    /// </summary>
    private long m_BuildId;
    private BuildProxy m_Proxy;
    private BuildSkin m_BuildSkin;
    private Transform m_BuildSkinContainer;
    private Transform m_ActorContainer;
    private Text m_TitleText;
    private Text m_BuildDescText;
    private Text m_ActorNameText;
    private Text m_ActorLevelText;
    private Canvas m_ActorLevelTextCanvas;
    private Text m_MaintainValueText;
    private Text m_CapacityValueText;
    private GameButton m_SellBtn;
    private Text m_SellBtnText;
    private Text m_SellStateText;
    private ResidentActorSkin m_ActorSkin;
    private GameObject m_SexMale;
    private GameObject m_SexFemale;
    private GameObject m_AddWorkerImage;
    private GameButton m_SelectActorBtn;
    private GameObject m_CloseBtn;
    private GameObject m_CloseBg;
    /// <summary>
    /// Holds the production lines of the currently selected type tab.
    /// </summary>
    private ScrollView<ProduceItemSubPanel> m_ScrollView;
    private ToggleGroups<BuildToggleItemSubPanel> m_Toggle;
    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_BuildSkinContainer = opLogicBase.GetGameObject("BuildSpriteContainer").transform;
        m_BuildDescText = opLogicBase.GetComponent<Text>("BuildDesText");
        m_ActorContainer = opLogicBase.GetGameObject("ActorContainer").transform;
        m_SelectActorBtn = opLogicBase.GetComponent<GameButton>("AssignerBg");
        m_AddWorkerImage = opLogicBase.GetGameObject("AddAssignerImage");
        m_ActorNameText = opLogicBase.GetComponent<Text>("AssignerNameText");
        m_ActorLevelText = opLogicBase.GetComponent<Text>("AssignerLevelText");
        m_ActorLevelTextCanvas = opLogicBase.GetComponent<Canvas>("AssignerLevelText");
        m_MaintainValueText = opLogicBase.GetComponent<Text>("MaintainValueText");
        m_CapacityValueText = opLogicBase.GetComponent<Text>("CapacityValueText");
        m_SexMale = opLogicBase.GetGameObject("MaleIcon");
        m_SexFemale = opLogicBase.GetGameObject("FemaleIcon");
        m_SellBtn = opLogicBase.GetComponent<GameButton>("SellBtn");
        m_SellBtnText = opLogicBase.GetComponent<Text>("SellBtnText");
        m_SellStateText = opLogicBase.GetComponent<Text>("SellStateText");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        //Toggle Group
        Transform tsf_ToggleGroup = opLogicBase.GetComponent<Transform>("ToggleBtns");
        GameObject go_ToggleElm = opLogicBase.GetGameObject("ToggleItem");
        // The template objects are deactivated before they are handed to the groups, so the
        // templates themselves never show as entries.
        go_ToggleElm.SetActive(false);
        m_Toggle = new ToggleGroups<BuildToggleItemSubPanel>();
        m_Toggle.Init(tsf_ToggleGroup, go_ToggleElm);
        m_Toggle.AddSelectHandler(ToggleSelectHandler);

        ScrollRect tsf_Scroll = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject go_ScrollElm = opLogicBase.GetGameObject("ProduceItem");
        go_ScrollElm.SetActive(false);
        m_ScrollView = new ScrollView<ProduceItemSubPanel>();
        m_ScrollView.Init(tsf_Scroll, go_ScrollElm, null, -1);
    }

    public override void Open(params object[] args)
    {
        // args[0] must be a boxed long; a boxed int would fail to unbox here.
        m_BuildId = (long)args[0];
        // The proxy is resolved first because AddEvent subscribes on m_Proxy.
        m_Proxy = BuildModel.Instance.GetBuild(m_BuildId);
        base.Open(args);
        // The store is rebuilt before Refresh because Refresh creates the tabs from it.
        InitProduceStore();
        Refresh();
    }

    private void Refresh()
    {
        // The model is created once per open. Close returns it to the pool and nulls the field, so
        // the next open builds it again for the new building.
        if (m_BuildSkin == null)
        {
            m_BuildSkin = PoolManager.Instance.Impl<BuildSkin>();
            SkinVo vo = new SkinVo();
            vo.PrefabName = m_Proxy.Lo.PrefabName;
            m_BuildSkin.Init(vo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
            m_BuildSkin.Scale = 200f; 
            m_BuildSkin.Layer = 5; 
            m_BuildSkin.SortLayerName = "UI";
            // One above the panel's own sort order so the model draws above the panel.
            m_BuildSkin.SortingOrder = LayerSort + 1;
            m_BuildSkin.Visible = true;
        }
        m_TitleText.text = m_Proxy.Lo.Name;
        if (m_ProduceStore.Count > 0)
        {
            // Tabs are rebuilt from scratch on every refresh. The tab whose type matches the
            // building's current job is selected, otherwise the first one; with store keys A, B, C
            // and a job of type B, selIndex ends at 1.
            m_Toggle.Clear();
            int index = 0;
            int selIndex = 0;
            // A JobTask of 0 or less means no job, which leaves selIndex at 0.
            var jobLO = m_Proxy.Vo.JobTask > 0 ? ProduceConfigLO.Get(m_Proxy.Vo.JobTask) : null;
            foreach (var item in m_ProduceStore)
            {
                if (jobLO != null)
                {
                    if (jobLO.Type == item.Key)
                    {
                        selIndex = index;
                    }
                }
                m_Toggle.AddElm(item.Key);
                index++;
            }
            m_Toggle.SetSelectElm(selIndex);
        }
        m_ScrollView.ResetVerticalPosition();
        m_BuildDescText.text = m_Proxy.Lo.Desc;
        // The maintenance cost is formatted by StringUtils.GetSimpleValue and given a per-day
        // suffix.
        m_MaintainValueText.text = StringUtils.GetSimpleValue(m_Proxy.Lo.MaintainCost) + "/天";
        // These handlers ignore their arguments, so calling them with nulls draws the initial
        // state of each section.
        CapacityUpdateHandler(null, null);
        BindWorkerUpdateHandler(null, null);
        ExportUpdateHandler(null, null);
    }

    protected override void SortUpdateHandler()
    {
        // When the panel's sort order changes, the skins move to LayerSort + 1 and the level text
        // canvas to LayerSort + 2, which keeps the level text above the actor model. These offsets
        // must match the ones used in Refresh and BindWorkerUpdateHandler.
        base.SortUpdateHandler();
        if (m_BuildSkin != null)
        {
            m_BuildSkin.SortLayerName = "UI";
            m_BuildSkin.SortingOrder = LayerSort + 1;
        }
        if (m_ActorSkin != null)
        {
            m_ActorSkin.SortLayerName = "UI";
            m_ActorSkin.SortingOrder = LayerSort + 1;
        }
        if (m_ActorLevelTextCanvas != null)
        {
            m_ActorLevelTextCanvas.sortingLayerName = "UI";
            m_ActorLevelTextCanvas.sortingOrder = LayerSort + 2;
        }
    }

    private void RefreshProduceType(ProduceType type)
    {
        // The list is cleared first, so a type with no stored lines leaves it empty.
        m_ScrollView.Clear();
        if (m_ProduceStore.ContainsKey(type))
        {
            var list = m_ProduceStore[type];
            var count = list.Count;
            bool isUnlocked = false;
            for (int i = 0; i < count; i++)
            {
                ProduceConfigLO item = list[i];
                // Example of the filter below: a locked line with Parent 0 is listed so it can be
                // unlocked, while a locked line with Parent 7 stays hidden until produce 7 is
                // unlocked.
                isUnlocked = BuildModel.Instance.IsUnlockProduce(item.id);
                //解锁了的通用生产线 或者 父节点已经解锁了的特殊生产线
                if (isUnlocked || item.Parent <= 0 || BuildModel.Instance.IsUnlockProduce(item.Parent))
                {
                    // Each entry receives the proxy, its config, whether it is the building's
                    // current job, and ClickProduceBtn as its click callback.
                    m_ScrollView.AddElm(m_Proxy, item, m_Proxy.Vo.JobTask == item.id, (Action<ProduceItemSubPanel>)ClickProduceBtn);
                }
            }
        }
        m_ScrollView.ResetVerticalPosition();
    }

    private void ClickProduceBtn(ProduceItemSubPanel produceItem)
    {
        // A click has three outcomes. An unlocked line that is not the current job becomes the
        // job, the current job is cleared when clicked again, and a locked line asks whether to
        // spend research points to unlock it.
        bool isUnlock = BuildModel.Instance.IsUnlockProduce(produceItem.Lo.id);
        if (isUnlock)
        {
            if (m_Proxy.Vo.JobTask != produceItem.Lo.id)
            {
                // Only one entry may show as producing, so every producing flag in the list is
                // reset before this one is set.
                var count = m_ScrollView.Count;
                //根据选中研究做相应数据处理
                for (int i = 0; i < count; i++)
                {
                    var tItem = m_ScrollView.GetElm(i);
                    if (tItem.IsProducing)  //重置上次正在研究的项
                    {
                        tItem.IsProducing = false;
                    }
                }
                produceItem.IsProducing = true;
                m_Proxy.SetJobTask(produceItem.Lo.id);
            }
            else
            {
                produceItem.IsProducing = false;
                m_Proxy.ClearJobTask();
            }
        }
        else
        {
            // The produce id is passed as the handler argument and arrives in SureUnlockProduce as
            // args[0].
            AlertPanel.Alert(AlertPanelType.YesOrNo, "是否花费" + produceItem.Lo.ResearchCost + "科技点解锁" + produceItem.Lo.Name)
             .AddSureHandler(SureUnlockProduce, produceItem.Lo.id);
        }
    }

    private void SureUnlockProduce(object[] args)
    {
        // Unboxing with (int) requires that the id was boxed as an int.
        int proId = (int)args[0];
        BuildModel.Instance.UnlockProduce(proId);
    }

    private void InitProduceStore()
    {
        // Example: Produces [11, 12, 13], where 11 and 13 are type A and 12 is type B, gives A →
        // [11, 13] and B → [12], each list keeping the configured order. A null or empty Produces
        // list leaves the store empty, and Refresh then builds no tabs.
        m_ProduceStore.Clear();
        if (m_Proxy.Lo.Produces != null)
        {
            if (m_Proxy.Lo.Produces.Count > 0)
            {
                var len = m_Proxy.Lo.Produces.Count;
                for (int i = 0; i < len; i++)
                {
                    var lo = ProduceConfigLO.Get(m_Proxy.Lo.Produces[i]);
                    if (!m_ProduceStore.ContainsKey(lo.Type))
                        m_ProduceStore.Add(lo.Type, new List<ProduceConfigLO>());
                    m_ProduceStore[lo.Type].Add(lo);
                }
            }
        }
    }

    private void ToggleSelectHandler(BuildToggleItemSubPanel item)
    {
        RefreshProduceType(item.Type);
    }

    private void ClickSellBtnHandler(PointerEventData pData)
    {
        if (m_Proxy != null)
        {
            // Only flips the proxy flag; the button and state texts are rewritten by
            // ExportUpdateHandler, not here.
            m_Proxy.IsExport = !m_Proxy.IsExport;
        }
    }

    protected override void AddEvent()
    {
        // Each subscription here has a matching removal in RemoveEvent. Adding one without the
        // other would leave a handler attached to the model or proxy after the panel closes.
        BuildModel.Instance.AddEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
        BuildModel.Instance.AddEventListener(BuildModelEventType.ProduceUnlockUpdate, ProduceUnlockHandler);
        m_Proxy.AddEventListener(BuildUpdateType.CapacityUpdate, CapacityUpdateHandler);
        m_Proxy.AddEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
        m_Proxy.AddEventListener(BuildUpdateType.ExportUpdate, ExportUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
        UIEventListener.Get(m_SellBtn.gameObject).onClick = ClickSellBtnHandler;
        UIEventListener.Get(m_SelectActorBtn.gameObject).onClick = SelectActorClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        BuildModel.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
        BuildModel.Instance.RemoveEventListener(BuildModelEventType.ProduceUnlockUpdate, ProduceUnlockHandler);
        m_Proxy.RemoveEventListener(BuildUpdateType.CapacityUpdate, CapacityUpdateHandler);
        m_Proxy.RemoveEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
        m_Proxy.RemoveEventListener(BuildUpdateType.ExportUpdate, ExportUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_SellBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SelectActorBtn.gameObject).onClick = null;
    }

    private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args)
    {
        // RemoveBuild is raised for any building, so the panel closes only when its own id is no
        // longer in BuildModel.
        if (BuildModel.Instance.HasBuild(m_BuildId) == false)
        {
            UIManager.Instance.Close(GetType(), false);
        }
    }

    private void ProduceUnlockHandler(IEventListener<BuildModelEventType> target, object args)
    {
        // args must be the unlocked produce id boxed as an int. The list is rebuilt for that
        // produce's type only when this building has lines of that type.
        ProduceConfigLO lo = ProduceConfigLO.Get((int)args);
        if (m_ProduceStore.ContainsKey(lo.Type))
        {
            RefreshProduceType(lo.Type);
        }
    }

    private void CapacityUpdateHandler(IEventListener<BuildUpdateType> target, object args)
    {
        // Shown as current/maximum, for example 30/100.
        m_CapacityValueText.text = m_Proxy.StoreCapacity + "/" + m_Proxy.StoreCapacityMax;
    }

    private void BindWorkerUpdateHandler(IEventListener<BuildUpdateType> target, object args)
    {
        // A BindWorker above 0 is the resident actor's id; 0 or less means no worker is assigned.
        if (m_Proxy.BindWorker > 0)
        {
            ResidentActor resActor = MapManager.Instance.GetActor<ResidentActor>(m_Proxy.BindWorker);
            if (m_ActorSkin == null)
            {
                // The actor skin is borrowed once and re-initialised on each update, so switching
                // workers reuses the same skin.
                m_ActorSkin = PoolManager.Instance.Impl<ResidentActorSkin>();
            }
            m_ActorSkin.Init((ResidentSkinVo)(object)resActor.Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_ActorContainer);
            m_ActorSkin.Scale = 35f;
            m_ActorSkin.Layer = 5;
            m_ActorSkin.SortLayerName = "UI";
            m_ActorSkin.SortingOrder = LayerSort + 1;
            m_ActorSkin.Visible = true;
            m_ActorNameText.text = resActor.Name;
            m_ActorLevelText.text = "Lv." + resActor.Level;
            m_ActorLevelTextCanvas.sortingLayerName = "UI";
            m_ActorLevelTextCanvas.sortingOrder = LayerSort + 2;
            m_ActorLevelText.gameObject.SetActive(true);
            m_AddWorkerImage.gameObject.SetActive(false);
            // A sex other than Male or Female leaves both icons as they were.
            switch (resActor.ResidentVo.Sex)
            {
                case SexType.Male:
                    m_SexMale.gameObject.SetActive(true);
                    m_SexFemale.gameObject.SetActive(false);
                    break;
                case SexType.Female:
                    m_SexMale.gameObject.SetActive(false);
                    m_SexFemale.gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            // Without a worker, the skin goes back to the pool and the add-worker image replaces
            // the portrait details.
            if (m_ActorSkin != null)
            {
                PoolManager.Instance.Recover(m_ActorSkin);
                m_ActorSkin = null;
            }
            m_SexMale.gameObject.SetActive(false);
            m_SexFemale.gameObject.SetActive(false);
            m_ActorLevelText.gameObject.SetActive(false);
            m_AddWorkerImage.gameObject.SetActive(true);
            m_ActorNameText.text = "未指定";
        }
    }

    private void ExportUpdateHandler(IEventListener<BuildUpdateType> target, object args)
    {
        if (m_Proxy != null)
        {
            // Research buildings have no sell toggle; the button is hidden and a research state is
            // shown instead.
            if (m_Proxy.Lo.Type != BuildType.Research)
            {
                m_SellBtn.gameObject.SetActive(true);
                if (m_Proxy.IsExport)
                {
                    m_SellStateText.text = "对外销售中";
                    m_SellBtnText.text = "停止对外销售";
                }
                else
                {
                    m_SellStateText.text = "仅限内销";
                    m_SellBtnText.text = "开始对外销售";
                }
            }
            else
            {
                m_SellBtn.gameObject.SetActive(false);
                m_SellStateText.text = "研究中";
            }
        }
    }

    private void SelectActorClickHandler(PointerEventData data)
    {
        // The picker allows one worker and opens with the current worker preselected. This panel
        // then closes itself, and SelectCallback reopens it.
        WorkerSelectArgs roleArgs = new WorkerSelectArgs();
        roleArgs.BuildId = m_Proxy.Id;
        roleArgs.Limit = 1;
        roleArgs.Callback = SelectCallback;
        if (m_Proxy.BindWorker > 0)
        {
            roleArgs.SelectedList.Add(m_Proxy.BindWorker);
        }
        UIManager.Instance.Open(typeof(WorkerSelectPanel), LayerType.PopPanel, roleArgs);
        UIManager.Instance.Close(GetType(), false);
    }

    private List<long> GetValidRiskerList()
    {
        var list = new List<long>();
        var residents = RiskerModel.Instance.GetRsidentList();
        if (residents != null && residents.Count > 0)
        {
            for (int i = 0; i < residents.Count; i++)
            {
                var vo = RiskerModel.Instance.GetRiskerVo(residents[i]);
                //建筑在工人宿舍（居家机构）里面
                if (m_Proxy.Lo.Type == BuildType.Home)
                {
                    if (vo.Home <= 0)
                        list.Add(vo.Id);
                }
                else
                {
                    if (vo.Home > 0)
                        list.Add(vo.Id);
                }
            }
        }
        return list;
    }

    private void SelectCallback(List<long> selectActors)
    {
        // The proxy is looked up again by id because Close has already set m_Proxy to null.
        BuildProxy buildProxy = BuildModel.Instance.GetBuild(m_BuildId);
        if (selectActors != null && selectActors.Count > 0)
        {
            // A non-empty selection assigns its first id; an empty selection relieves the current
            // worker.
            BuildModel.Instance.AssignBuildWorker(buildProxy.Id, selectActors[0], false);
        }
        else
        {
            BuildModel.Instance.RelieveBuildWorker(buildProxy.Id, buildProxy.BindWorker, false);
        }
        // Reopens this panel only if it is not already open.
        if (UIManager.Instance.GetPanel(GetType()) == null) UIManager.Instance.Open(GetType(), LayerType.PopPanel, buildProxy.Id);
    }

    private void CloseHandler(PointerEventData data)
    {
        UIManager.Instance.Close(GetType(), false);
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
        // The null checks allow Close to run before Init has created the views.
        if (m_ScrollView != null)
            m_ScrollView.Clear();
        if (m_Toggle != null)
            m_Toggle.Clear();
        if (m_BuildSkin != null)
        {
            PoolManager.Instance.Recover(m_BuildSkin);
            m_BuildSkin = null;
        }
        if (m_ActorSkin != null)
        {
            PoolManager.Instance.Recover(m_ActorSkin);
            m_ActorSkin = null;
        }
        // m_BuildId is left set so SelectCallback can still find the building.
        m_Proxy = null;
    }

    public bool IsAssignWorker()
    {
        // True only while a proxy is held and it has a worker bound, so it is always false after
        // Close.
        return m_Proxy != null && m_Proxy.BindWorker > 0;
    }
}
