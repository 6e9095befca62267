/*
 * Shows the workers bound to one building in four fixed slots and lets the player change them.
 * RallyBuildInfoPanel.Open takes a build id and looks up its BuildProxy. Refresh then creates a
 * pooled building skin and fills each RallyActorSubPanel from the proxy's BindWorkers, and the
 * fill runs again whenever the proxy raises BindWorkerUpdate. A filled slot shows a pooled actor
 * skin with its name and level, and an empty slot shows an add image. Clicking any slot opens
 * WorkerSelectPanel with the current workers and closes this panel; the chosen list comes back
 * through SelectCallback, which relieves and assigns workers in BuildModel and shows a pop
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One worker slot. Its actor skin and level canvas sort one and two steps above the sorting order
/// it is given, so the level text draws over the actor.
/// </summary>
public class RallyActorSubPanel : SubPanel
{
    private Text m_NameText;
    private Text m_LevelText;
    private Canvas m_LevelTextCanvas;
    private Image m_AddWorkerImage;
    private Transform m_SkinContainer;
    private ResidentActorSkin m_ActorSkin;

    private GameButton m_ClickBtn;

    private long m_BuildId;
    private System.Action m_ClickCallback;

    protected override void Init()
    {
        base.Init();

        m_NameText = opLogicBase.GetComponent<Text>("ActorName");
        m_LevelText = opLogicBase.GetComponent<Text>("LevelText");
        m_LevelTextCanvas=opLogicBase.GetComponent<Canvas>("LevelText");
        m_SkinContainer = opLogicBase.GetComponent<Transform>("ActorContainer");

        m_AddWorkerImage = opLogicBase.GetComponent<Image>("AddAssignerImage");
        m_ClickBtn = DisplayObject.GetComponent<GameButton>();
    }

    public override void Open(params object[] arg)
    {
        // Arguments are positional and unboxed with direct casts: actor id (long, 0 or less for an
        // empty slot), build id (long), base sorting order (int) and the click callback. Passing a
        // boxed int where a long is expected throws InvalidCastException.
        long actorId = (long)arg[0];
        m_BuildId = (long)arg[1];
        int layerSort = (int)arg[2];

        m_ClickCallback=(System.Action)arg[3];

        // Open runs again on every worker list refresh, so the skin from the previous call goes
        // back to the pool before a new one is taken; otherwise the old pooled skin would be
        // dropped without being recovered.
        if (m_ActorSkin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_ActorSkin);
            m_ActorSkin = null;
        }

        if (actorId > 0)
        {
            IActor actor = Singleton<MapManager>.Instance.GetActor(actorId);
            if (m_ActorSkin == null)
            {
                m_ActorSkin = Singleton<PoolManager>.Instance.Impl<ResidentActorSkin>();
            }
            // The actor's skin data is cast to ResidentSkinVo, so an actor carrying a different
            // skin type throws InvalidCastException here.
            m_ActorSkin.Init((ResidentSkinVo)actor.Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_SkinContainer);
            m_ActorSkin.Scale = 35;
            // Layer 5 is Unity's built-in UI layer. With layerSort 100 the actor skin sorts at 101
            // and the level canvas below at 102, so the text stays on top.
            m_ActorSkin.Layer = 5;
            m_ActorSkin.SortLayerName = "UI";
            m_ActorSkin.SortingOrder = layerSort + 1;
            m_ActorSkin.Visible = true;

            m_LevelText.gameObject.SetActive(true);
            m_NameText.text = actor.Name;
            m_LevelText.text = "Lv." + actor.Level;
            m_LevelTextCanvas.sortingLayerName = "UI";
            m_LevelTextCanvas.sortingOrder = layerSort + 2;
            m_AddWorkerImage.gameObject.SetActive(false);
        }
        else
        {
            // Empty slot: a fixed placeholder name, the level hidden and the add image shown.
            // Clicks still reach the same callback, so an empty slot also opens the selection.
            m_NameText.text = "未指定";
            m_LevelText.gameObject.SetActive(false);
            m_AddWorkerImage.gameObject.SetActive(true);
        }

        base.Open(arg);
    }

    /// <summary>
    /// Called by the owning panel when its sorting order changes; reapplies the same +1 and +2
    /// offsets used in Open. The skin is null for an empty slot, hence the check.
    /// </summary>
    public void SortUpdateHandler(int sortingOrder)
    {
        if (m_ActorSkin != null)
        {
            m_ActorSkin.SortLayerName = "UI";
            m_ActorSkin.SortingOrder = sortingOrder + 1;
        }
        if(m_LevelTextCanvas!=null)
        {
            m_LevelTextCanvas.sortingLayerName = "UI";
            m_LevelTextCanvas.sortingOrder = sortingOrder + 2;
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        // onClick is assigned rather than added to, so repeated AddEvent calls replace the handler
        // instead of stacking clicks.
        UIEventListener.Get(m_ClickBtn.gameObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_ClickBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void ClickHandler(PointerEventData data)
    {
        if(m_ClickCallback!=null)
            m_ClickCallback();
    }

    public override void Hide()
    {
        // Returns the actor skin to the pool and drops the callback and build id, so a hidden slot
        // keeps no pooled object or panel delegate.
        if (m_ActorSkin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_ActorSkin);
            m_ActorSkin = null;
        }

        m_ClickCallback = null;
        m_BuildId = 0;

        base.Hide();
    }

}

/// <summary>
/// 建筑的工人分配
/// </summary>
public class RallyBuildInfoPanel : Panel
{
    /// <summary>
    /// The four slots built in Init, Assigner0 to Assigner3 in order; slot i shows BindWorkers[i].
    /// </summary>
    private List<RallyActorSubPanel> m_WorkerList = new List<RallyActorSubPanel>();

    /// <summary>
    /// Kept after Close, unlike m_Proxy, so SelectCallback can still find the build once this panel
    /// has closed itself.
    /// </summary>
    private long m_BuildId;
    private BuildProxy m_Proxy;

    private BuildSkin m_BuildSkin;
    private Transform m_BuildSkinContainer;

    private Text m_TitleText;
    private Text m_BuildDescText;

    private GameObject m_CloseBtn;
    private GameObject m_CloseBg;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);

        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_BuildSkinContainer = opLogicBase.GetGameObject("BuildSpriteContainer").transform;
        m_BuildDescText = opLogicBase.GetComponent<Text>("BuildDesText");

        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");

        // Four slot objects named Assigner0 to Assigner3 must exist in the prefab; the count
        // matches the Limit of 4 passed to the selection panel.
        for (int i=0; i<4; ++i)
        {
            GameObject displayObjectItem = opLogicBase.GetGameObject("Assigner" + i);
            RallyActorSubPanel item = new RallyActorSubPanel();
            item.SetDisplayObject(displayObjectItem);
            m_WorkerList.Add(item);
        }
    }

    public override void Open(object[] args = null)
    {
        // args[0] must be a boxed long build id. m_Proxy has to be set before Refresh, which reads
        // it.
        m_BuildId = (long)args[0];
        m_Proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);

        base.Open(args);

        Refresh();

        //进行唤醒检测
        Model<GuideModel, GuideModelEventType>.Instance.UpdateAtNextFrame();
    }

    private void Refresh()
    {
        // The building skin is created once per opening and kept across refreshes. Close recovers
        // it and sets it to null, so the next Open builds a fresh one from the current proxy's
        // prefab.
        if (m_BuildSkin == null)
        {
            m_BuildSkin = Singleton<PoolManager>.Instance.Impl<BuildSkin>();

            SkinVo skinVo = new SkinVo();
            skinVo.PrefabName = m_Proxy.Lo.PrefabName;

            m_BuildSkin.Init(skinVo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
            m_BuildSkin.Scale = 130;
            m_BuildSkin.Layer = 5;
            m_BuildSkin.SortLayerName = "UI";
            m_BuildSkin.SortingOrder = LayerSort + 1;
            m_BuildSkin.Visible = true;
        }

        m_TitleText.text = m_Proxy.Lo.Name;
        m_BuildDescText.text = m_Proxy.Lo.Desc;

        BindWorkerUpdateHandler();
    }

    protected override void SortUpdateHandler()
    {
        base.SortUpdateHandler();
        if (m_BuildSkin != null)
        {
            m_BuildSkin.SortLayerName = "UI";
            m_BuildSkin.SortingOrder = LayerSort + 1;
        }

        // Each slot receives the panel's LayerSort and adds its own offsets.
        if (m_WorkerList.Count > 0)
        {
            int size = m_WorkerList.Count;
            for (int i = 0; i < size; i++)
            {
                m_WorkerList[i].SortUpdateHandler(LayerSort);
            }
        }
    }

    protected override void AddEvent()
    {
        Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);

        // Worker changes on this build run BindWorkerUpdateHandler again, which reopens every
        // slot.
        m_Proxy.AddEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();

        Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);

        m_Proxy.RemoveEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
    }

    private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args = null)
    {
        // RemoveBuild fires for any building. The panel closes only when its own build id is no
        // longer in the model.
        if (!Model<BuildModel, BuildModelEventType>.Instance.HasBuild(m_BuildId))
        {
            //关闭该面板
            Singleton<UIManager>.Instance.Close(this.GetType(), false);
        }
    }

    /// <summary>
    /// 绑定工人列表刷新
    /// </summary>
    private void BindWorkerUpdateHandler(IEventListener<BuildUpdateType> target = null, object args = null)
    {
        // Refills every slot: slot i gets the i-th bound worker, or 0 when the list is shorter,
        // which Open treats as empty. For example, two workers fill slots 0 and 1 and leave slots
        // 2 and 3 empty. All slots get the same callback.
        List<long> workers = m_Proxy.BindWorkers;

        int workerCount = m_WorkerList.Count;
        for (int i = 0; i < workerCount; ++i)
        {
            RallyActorSubPanel item = m_WorkerList[i];
            long actorId = workers.Count > i ? workers[i] : 0;

            item.Open(actorId,m_Proxy.Id,LayerSort, new System.Action(SelectActorClickHandler));
        }
    }

    private void SelectActorClickHandler()
    {
        // Seeds the selection panel with the current workers and a limit of four, one per slot,
        // then closes this panel; the result arrives later in SelectCallback.
        WorkerSelectArgs args = new WorkerSelectArgs();
        args.BuildId = m_Proxy.Id;
        args.Limit = 4;
        args.Callback = SelectCallback;
        args.SelectedList.AddRange(m_Proxy.BindWorkers);

        Singleton<UIManager>.Instance.Open(typeof(WorkerSelectPanel), LayerType.PopPanel, args);

        Singleton<UIManager>.Instance.Close(this.GetType(), false);
    }

    /// <summary>
    /// 获取可用的工人列表
    /// </summary>
    /// <returns></returns>
    private List<long> GetValidRiskerList()
    {
        List<long> validRiskerIdS = new List<long>();
        List<long> riskerIdS = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
        if (riskerIdS != null && riskerIdS.Count > 0)
        {
            for (int i = 0; i < riskerIdS.Count; ++i)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(riskerIdS[i]);

                if (m_Proxy.Lo.Type == BuildType.Home)//是家
                {
                    if (vo.Home <= 0)
                    {
                        validRiskerIdS.Add(vo.Id);
                    }
                }
                else
                {
                    if (vo.Home > 0)//是其他建筑
                    {
                        validRiskerIdS.Add(vo.Id);
                    }
                }
            }
        }
        return validRiskerIdS;
    }

    private void SelectCallback(List<long> selectActors)
    {
        // Fetched again by id because Close clears m_Proxy, and this panel closes right after the
        // selection panel opens.
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
        // A null selection relieves every bound worker. Each name is read before its relieve call,
        // so the message lists them all. Iterating from the end keeps unvisited indices valid if
        // relieving removes the entry from the list.
        if (selectActors == null)
        {
            List<string> removeActors = null;
            for (int i = build.Vo.BindWorkers.Count - 1; i >= 0; i--)
            {
                if (removeActors == null)
                {
                    removeActors = new List<string>();
                }
                IActor actorMono = Singleton<MapManager>.Instance.GetActor(build.Vo.BindWorkers[i]);
                removeActors.Add(actorMono.Name);
                Model<BuildModel, BuildModelEventType>.Instance.RelieveBuildWorker(build.Id, build.Vo.BindWorkers[i], true);
            }

            // The name list is only created when at least one worker was bound, so nothing pops
            // when there were none.
            if (removeActors != null)
            {
                string actors = string.Join(",", removeActors);
                Singleton<PopMgr>.Instance.Show("解除了" + actors + "在" + build.Lo.Name + "的工作");
            }
        }
        else
        {
            // Two passes: first relieve bound workers missing from the selection, then assign
            // selected workers that are not yet bound. For example, bound [A, B] and selected [B,
            // C] relieve A and assign C, and the message names only C.
            for (int i = build.Vo.BindWorkers.Count - 1; i >= 0; i--)
            {
                if (!selectActors.Contains(build.Vo.BindWorkers[i]))
                {
                    Model<BuildModel, BuildModelEventType>.Instance.RelieveBuildWorker(build.Id, build.Vo.BindWorkers[i], true);
                }
            }

            List<string> assignWorkers = null;
            int count = selectActors.Count;
            for (int i = 0; i < count; i++)
            {
                if (!build.BindWorkers.Contains(selectActors[i]))
                {
                    if (assignWorkers == null)
                    {
                        assignWorkers = new List<string>();
                    }
                    IActor actorMono = Singleton<MapManager>.Instance.GetActor(selectActors[i]);
                    assignWorkers.Add(actorMono.Name);
                    Model<BuildModel, BuildModelEventType>.Instance.AssignBuildWorker(build.Id, selectActors[i], true);
                }
            }

            // Only newly assigned workers are announced; workers relieved in this branch get no
            // message.
            if (assignWorkers != null)
            {
                string actors = string.Join(",", assignWorkers);
                Singleton<PopMgr>.Instance.Show(actors + "开始在" + build.Lo.Name + "工作");
            }
        }
    }

    private void CloseHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(this.GetType(), false);
    }

    public override void Close(bool isDestroy)
    {
        // Recovers the building skin and clears the proxy, so reopening for another build starts
        // clean; m_BuildId is kept for SelectCallback.
        base.Close(isDestroy);

        if (m_BuildSkin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_BuildSkin);
            m_BuildSkin = null;
        }

        m_Proxy = null;
    }

}
