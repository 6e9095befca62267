/*
 * Keeps every placed building in step across saved data, scene objects and map grid. Each BuildVo
 * is stored by id, and its BuildProxy is indexed by id, by grid position and by building type;
 * UpdateVo fills all of these and marks the occupied grid nodes, and RemoveBuildProxy undoes them,
 * pools the proxy and frees its workers. InitModelCacheData loads unlock lists and settings, Init
 * then rebuilds proxies from the map's saved buildings and subscribes to the daily tick that
 * charges maintenance. Worker assignment ties residents to homes or jobs through AssignBuildWorker
 * and RelieveBuildWorker, and research points pay for unlocking building and produce configs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Map;
using DG.Tweening;
using Actor;

public class BuildModel : Model<BuildModel,BuildModelEventType>
{
    private BuildModelVo m_ModelVo;
    public override string ModelName { get { return "BuildModel"; } }
    private int m_HomeAffectSize;

    /// <summary>
    /// Saved data by building id; after Init this same dictionary is the map's Builds collection,
    /// so changes here are what gets saved with the map.
    /// </summary>
    private Dictionary<long, BuildVo> m_DataStore = new Dictionary<long, BuildVo>();
    private Dictionary<long, BuildProxy> m_BuildStore = new Dictionary<long, BuildProxy>();
    public Dictionary<long, BuildProxy> BuildStore { get { return m_BuildStore; } }
    /// <summary>
    /// Keyed by the proxy's anchor position only, so GetBuild(x, y) finds a building solely at that
    /// cell, not at other cells it covers.
    /// </summary>
    private Dictionary<Vector2Int, BuildProxy> m_BuildPositionStore = new Dictionary<Vector2Int, BuildProxy>();
    private Dictionary<BuildType, List<BuildProxy>> m_BuildTypeStore = new Dictionary<BuildType, List<BuildProxy>>();
    /// <summary>
    /// Proxies of removed buildings wait here for reuse by GetNewBuildProxy.
    /// </summary>
    private List<BuildProxy> m_BuildCachePool = new List<BuildProxy>();

    private BuildProxy m_PreviewBuild;
    private BuildProxy m_SelectBuild;
    public BuildProxy PreviewBuild
    {
        get { return m_PreviewBuild; }
        // Every assignment dispatches PreviewStateUpdate, even when the same proxy is set again.
        set
        {
            m_PreviewBuild = value;
            DispatchEvent(BuildModelEventType.PreviewStateUpdate);
        }
    }
    private BuildAreaRender m_BuildAreaRender;
    public BuildAreaRender BuildAreaRender
    {
        get
        {
            // Created on first access from the BuildAreaRender prefab and reused afterwards;
            // BuildSelectRender below works the same way.
            if (m_BuildAreaRender == null)
            {
                GameObject node = GameObject.Instantiate(Singleton<GameResMgr>.Instance.GetPrefab("BuildAreaRender", PrefabSubFolderName.MapTiles)) as GameObject;
                m_BuildAreaRender = node.GetComponent<BuildAreaRender>();
            }
            return m_BuildAreaRender;
        }
    }
    private SpriteRenderer m_SelectRenderer;
    public SpriteRenderer BuildSelectRender
    {
        get
        {
            if (m_SelectRenderer == null)
            {
                GameObject node = GameObject.Instantiate(Singleton<GameResMgr>.Instance.GetPrefab("BuildSelectRender", PrefabSubFolderName.MapTiles)) as GameObject;
                m_SelectRenderer = node.GetComponent<SpriteRenderer>();
            }
            return m_SelectRenderer;
        }
    }

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<BuildModelVo>(ModelName);
        // Only a fresh save gets default unlocks: building configs with no parents and produce
        // configs with no parent, each only when its research cost is zero or less.
        if (m_ModelVo == null)
        {
            m_ModelVo = new BuildModelVo();
            foreach (var pair in BuildConfigLO.Dictionary)
            {
                if (pair.Value.Parents == null)
                {
                    if (pair.Value.ResearchCost <= 0)
                        m_ModelVo.UnlockBuilds.Add(pair.Key);
                }
            }
            foreach (var pair in ProduceConfigLO.Dictionary)
            {
                if (pair.Value.Parent <= 0)
                {
                    if (pair.Value.ResearchCost <= 0)
                        m_ModelVo.UnlockProduces.Add(pair.Key);
                }
            }
        }
        Common.GameSettingLO homeAffectAreaLo = Common.GameSettingLO.Get("Map_HouseAffectArea");
        // The house affect size stays 0 when the setting is missing.
        if (homeAffectAreaLo != null)
            m_HomeAffectSize = int.Parse(homeAffectAreaLo.Content);
    }

    public void Init()
    {
        Dictionary<long, BuildVo> vos = Model<MapModel, MapModelEventType>.Instance.MapVo.Builds;
        if (vos != null)
        {
            foreach (var pair in vos)
            {
                // Proxies are built with isUpdateAi false, so job parsers and actor AI are
                // refreshed once for all buildings after the loop instead of once per building.
                UpdateVo(pair.Value, false);
            }
            // Swapping in m_DataStore makes the map data and this model share one dictionary, so
            // later additions and removals reach the saved map.
            Model<MapModel, MapModelEventType>.Instance.MapVo.Builds = m_DataStore;
        }

        foreach (var pair in m_BuildStore)
        {
            pair.Value.InitJobParser();
        }
        Singleton<MapManager>.Instance.UpdateActorAi();

        // ClearCacheData removes this listener again.
        Model<UserModel,UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateDayUpdate,this.DayUpdateHandler);
    }

    private void DayUpdateHandler(IEventListener<UserModelEventType>target,object args=null)
    {
        // Maintenance is summed as a negative number. Example: two buildings costing 5 and 3 give
        // gold -8, which is added to the wallet and logged.
        int gold = 0;
        foreach (var pair in m_BuildStore)
        {
            gold -= pair.Value.Lo.MaintainCost;
        }
        Model<WalletModel,WalletModelEvent>.Instance.Gold += gold;
        Model<UserModel,UserModelEventType>.Instance.AddMaintainCostLog(gold);
        Singleton<PopMgr>.Instance.Show("新的一天开始了,支出维护费用共计:" + gold+"金币");
    }

    public BuildVo GetBuildVoFromDefaultConfig(DefaultBuildConfig config)
    {
        BuildVo vo = new BuildVo();
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(this.ModelName);
        vo.BaseId = config.BaseId;
        vo.IsoPosition = new Vector2Int(config.x, config.y);
        vo.Direction = config.Direction;
        BuildConfigLO lo = BuildConfigLO.Get(vo.BaseId);
        // Buildings whose config lists produces start with the first one as their job.
        if (lo.Produces!=null&&lo.Produces.Count>0)
            vo.JobTask = lo.Produces[0];
        return vo;
    }

    public BuildVo GetBuildVoFromLo(BuildConfigLO lo, Vector2Int isoPosition)
    {
        BuildVo vo = new BuildVo();
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(this.ModelName);
        vo.BaseId = lo.id;
        vo.IsoPosition = isoPosition;
        // Buildings placed from config face either direction with even chance.
        vo.Direction = RandomUtils.GetRandomHit(0.5f) ? DirectionType.WE : DirectionType.NS;
        return vo;
    }

    public void CreateBuild(BuildVo vo)
    {
        UpdateVo(vo);
    }
    /// <summary>
    /// For homes this swaps residents; for other buildings it replaces the single worker unless
    /// isMulti adds one more. Binding is recorded on both the proxy and the actor, then the actor's
    /// AI refreshes.
    /// </summary>
    public void AssignBuildWorker(long buildId, long actorId,bool isMulti=false)
    {
        BuildProxy proxy = GetBuild(buildId);
        if (proxy == null)
            return;
        RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(actorId);
        if (actor == null)
            return;
        if (proxy.Lo.Type == BuildType.Home)
        {
            if (proxy.BindWorker > 0)
            {
                // Swap example: A lives in H1 and B in H2; assigning B to H1 gives A the home H2,
                // binds A to H2, then below sets B's home to H1 and binds B to H1.
                if (!proxy.BindWorker.Equals(actorId))
                {
                    RiskerActor cur = Singleton<MapManager>.Instance.GetActor<RiskerActor>(proxy.BindWorker);
                    cur.Home = actor.Home;
                    if (actor.Home > 0)
                    {
                        BuildProxy otherBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.Home);
                        if (otherBuild != null)
                            otherBuild.BindWorker = cur.Id;
                    }
                    cur.UpdateAi();
                }
            }
            actor.Home = buildId;
        }
        else
        {
            // In single-worker mode the previous worker loses this job and refreshes its AI before
            // the new actor is added.
            if (!isMulti && proxy.BindWorker > 0 && !proxy.BindWorker.Equals(actorId))
            {
                RiskerActor cur = Singleton<MapManager>.Instance.GetActor<RiskerActor>(proxy.BindWorker);
                cur.RemoveAssignWork(proxy);
                cur.UpdateAi();
            }
            actor.AddAssignWork(proxy);
        }

        if (isMulti)
        {
            proxy.AddBindWorker(actorId);
        }
        else
        {
            proxy.BindWorker = actorId;
        }
        actor.UpdateAi();
    }
    /// <summary>
    /// Undoes AssignBuildWorker for one actor: clears the home or removes the job, then unbinds
    /// from the proxy in the matching mode.
    /// </summary>
    public void RelieveBuildWorker(long buildId, long actorId, bool isMulti = false)
    {
        BuildProxy proxy = GetBuild(buildId);
        if (proxy == null)
            return;
        ResidentActor actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(actorId);
        if (actor == null)
            return;
        if (proxy.Lo.Type == BuildType.Home)
        {
            actor.Home = 0;
        }
        else
        {
            actor.RemoveAssignWork(proxy);
        }
        if (isMulti)
        {
            proxy.RemoveBindWorker(actorId);
        }
        else
        {
            proxy.BindWorker = 0;
        }
    }

    /// <summary>
    /// Safe to call again for a known id: the vo is added only once, and the proxy setup runs only
    /// while no proxy exists for that id.
    /// </summary>
    private void UpdateVo(BuildVo vo,bool isUpdateAi=true)
    {
        if (!m_DataStore.ContainsKey(vo.Id))
            m_DataStore.Add(vo.Id, vo);
        if (!HasBuild(vo.Id))
        {
            BuildProxy proxy = GetNewBuildProxy();
            proxy.UpdateInfo(vo);
            // Repairable buildings without combat stats get them from BattleModel, based on the
            // building type.
            if (vo.ProVo == null && proxy.Lo.IsRepair)
                vo.ProVo = Model<BattleModel, BaseModelEvent>.Instance.GetBuildProVo(proxy.Lo.Type);
            proxy.IsShowName = false;

            // Every node inside the occupied rectangle (x inclusive, x+width exclusive, same for
            // y) is marked, skipping missing nodes and ones still unknown on the map.
            RectInt rect = proxy.OccupationRect();
            int xMin = rect.x;
            int xMax = rect.x + rect.width;
            int yMin = rect.y;
            int yMax = rect.y + rect.height;
            for (int i = xMin; i < xMax; i++)
            {
                for (int j = yMin; j < yMax; j++)
                {
                    ANode node = Singleton<MapManager>.Instance.GetNode(i,j);
                    if (node != null && !Singleton<MapManager>.Instance.IsUnknown(node.IsoPosition))
                    {
                        // Decorations and caves mark their nodes HasSundries; every other type
                        // marks them HasBeenBuilt.
                        node.Type = proxy.Lo.Type == BuildType.Decorate || proxy.Lo.Type == BuildType.Cave ? AStarNodeState.HasSundries : AStarNodeState.HasBeenBuilt;
                        Singleton<MapManager>.Instance.RefreshTiles(i,j);
                    }
                }
            }

            if (!m_BuildStore.ContainsKey(proxy.Id))
                m_BuildStore.Add(proxy.Id, proxy);
            if (!m_BuildPositionStore.ContainsKey(proxy.IsoPosition))
                m_BuildPositionStore.Add(proxy.IsoPosition, proxy);
            if (!m_BuildTypeStore.ContainsKey(proxy.Lo.Type))
                m_BuildTypeStore.Add(proxy.Lo.Type, new List<BuildProxy>());
            List<BuildProxy> list = m_BuildTypeStore[proxy.Lo.Type];
            if (list.IndexOf(proxy) < 0)
                list.Add(proxy);

            proxy.gameObject.layer = 10;
            proxy.gameObject.transform.SetParent(Model<MapModel, MapModelEventType>.Instance.BuildTransform);

            // A new home is given straight to a resident who has none.
            AllotHome(proxy);

            // Event dispatch, job parsing and the actor AI refresh only run when isUpdateAi is
            // true; Init passes false and does this in bulk.
            if (isUpdateAi)
            {
                proxy.InitJobParser();
                DispatchEvent(BuildModelEventType.AddBuild);
                DispatchEvent(BuildModelEventType.AmountUpdate);
                Singleton<MapManager>.Instance.UpdateActorAi();
            }
        }
    }
    public void RemoveBuild(long id)
    {
        // Only ids in the saved data are removed; RemoveBuild and AmountUpdate are dispatched
        // afterwards.
        if (m_DataStore.ContainsKey(id))
        {
            m_DataStore.Remove(id);
            RemoveBuildProxy(id);
            DispatchEvent(BuildModelEventType.RemoveBuild, id);
            DispatchEvent(BuildModelEventType.AmountUpdate);
        }
    }
    private void RemoveBuildProxy(long id)
    {
        if (!m_BuildStore.ContainsKey(id))
            return;
        BuildProxy proxy = m_BuildStore[id];
        RectInt rect = proxy.OccupationRect();

        int x = rect.x;
        int xMax = rect.x + rect.width;
        int y = rect.y;
        int yMax = rect.y + rect.height;

        for (int i = x; i < xMax; i++)
        {
            for (int j = y; j < yMax; j++)
            {
                // Each existing node under the building returns to buildable grass.
                if(Singleton<MapManager>.Instance.GetNode(i, j)!=null) 
                Singleton<MapManager>.Instance.FillMapTile(i, j, TileRuleType.Grass, AStarNodeState.Buildable);
            }
        }
        
        m_BuildStore.Remove(proxy.Id);
        // The proxy leaves the scene hierarchy and goes into the reuse pool.
        proxy.gameObject.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
        if (m_BuildCachePool.IndexOf(proxy) < 0)
            m_BuildCachePool.Add(proxy);

        if (m_BuildPositionStore.ContainsKey(proxy.IsoPosition))
            m_BuildPositionStore.Remove(proxy.IsoPosition);
        if (m_BuildTypeStore.ContainsKey(proxy.Lo.Type))
        {
            List<BuildProxy> list = m_BuildTypeStore[proxy.Lo.Type];
            if (list != null && list.IndexOf(proxy) >= 0)
                list.Remove(proxy);
        }

        // Every bound worker loses this building as home if it was theirs and as assigned work,
        // and residents of a removed home are left homeless.
        if (proxy.Vo.BindWorkers.Count>0)
        {
            int amount = proxy.Vo.BindWorkers.Count;
            for (int i = 0; i < amount; i++)
            {
                ResidentActor actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(proxy.Vo.BindWorkers[i]);
                if (actor != null)
                {
                    if (actor.Home==proxy.Vo.Id)
                    {
                        actor.Home = 0;
                    }
                    actor.RemoveAssignWork(proxy);
                    if(proxy.Lo.Type==BuildType.Home)
                    actor.Home = 0;
                }
            }
        }
        if (proxy.Lo.Type == BuildType.Hotel)
        {
            Model<VisitorModel, VisitorModelEventType>.Instance.RemoveVisitorGroup(proxy.Id, true);
        }
        // Recover runs after all indexes and workers are cleared, then actor AI is refreshed for
        // the changed map.
        proxy.Recover();
        Singleton<MapManager>.Instance.UpdateActorAi();
    }
    public void AllotHome(BuildProxy proxy)
    {
        // Homes that already have a bound worker are skipped; otherwise the first resident without
        // a home is assigned.
        if (proxy!=null && proxy.Lo.Type == BuildType.Home && proxy.BindWorker <= 0)
        {
            List<long> residents = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
            if (residents != null && residents.Count > 0)
            {
                for (int i = residents.Count, j = 0; j < i; j++)
                {
                    RiskerActor actor = Singleton<MapManager>.Instance.GetActor<RiskerActor>(residents[j]);
                    if (actor != null && actor.Home <=0)
                    {
                        AssignBuildWorker(proxy.Id, actor.Id);
                        return;
                    }
                }
            }
        }
    }
    public void AllotHome(RiskerActor actor)
    {
        // Gives a homeless actor the first home in the type index whose BindWorker is 0 or less.
        if (actor != null && actor.Home <= 0)
        {
            List<BuildProxy> proxys = GetBuild(BuildType.Home);
            if (proxys != null && proxys.Count > 0)
            {
                for (int i = proxys.Count, j = 0; j < i; j++)
                {
                    BuildProxy proxy = proxys[j];
                    if (proxy.BindWorker <= 0)
                    {
                        AssignBuildWorker(proxy.Id, actor.Id);
                        return;
                    }
                }
            }
        }
    }

    public BuildVo GetBuildVo(long id)
    {
        if (m_DataStore.ContainsKey(id))
            return m_DataStore[id];
        return null;
    }

    /// <summary>
    /// Returns the live type index list, so callers that change it change the index.
    /// </summary>
    public List<BuildProxy> GetBuild(BuildType type)
    {
        if (m_BuildTypeStore.ContainsKey(type))
            return m_BuildTypeStore[type];
        return null;
    }
    public BuildProxy GetSingleBuild(BuildType type)
    {
        if (m_BuildTypeStore.ContainsKey(type))
        {
            List<BuildProxy> list = m_BuildTypeStore[type];
            if (list != null && list.Count > 0)
                return list[0];
        }
        return null;
    }
    public bool HasBuild(long id)
    {
        return m_BuildStore.ContainsKey(id);
    }
    public bool HasBuild(BuildType type)
    {
        return m_BuildTypeStore.ContainsKey(type) && m_BuildTypeStore[type] != null && m_BuildTypeStore[type].Count > 0;
    }
    public int GetBuildAmount(int baseId)
    {
        // Counts placed buildings whose config id matches; 0 when none exist.
        if (m_BuildStore.Count > 0)
        {
            int amount = 0;
            foreach (var pair in m_BuildStore)
            {
                if (pair.Value.Lo.id == baseId)
                    ++amount;
            }
            return amount;
        }
        return 0;
    }
    public int GetBuildAmount()
    {
        // Decorations and caves are not counted.
        int amount = 0;
        foreach (var pair in m_BuildStore)
        {
            if (pair.Value.Lo.Type != BuildType.Decorate && pair.Value.Lo.Type != BuildType.Cave)
                ++amount;
        }
        return amount;
    }
    /// <summary>
    /// 每天的维护费用总计
    /// </summary>
    public int GetTotalMaintain()
    {
        int gold = 0;
        foreach (var pair in m_BuildStore)
        {
            gold += pair.Value.Lo.MaintainCost;
        }
        return gold;
    }
    public BuildProxy GetBuild(long id)
    {
        if (m_BuildStore.ContainsKey(id))
            return m_BuildStore[id];
        return null;
    }
    public BuildProxy GetBuild(int x,int y)
    {
        return GetBuild(new Vector2Int(x, y));
    }
    public BuildProxy GetBuild(Vector2Int isoPosition)
    {
        if (m_BuildPositionStore.ContainsKey(isoPosition))
            return m_BuildPositionStore[isoPosition];
        return null;
    }

    /// <summary>
    /// Pooled proxies are reset with Impl before reuse; with an empty pool a new one is made from
    /// the Build_Proxy prefab.
    /// </summary>
    public BuildProxy GetNewBuildProxy()
    {
        if (m_BuildCachePool.Count > 0)
        {
            BuildProxy proxy = m_BuildCachePool[0];
            m_BuildCachePool.RemoveAt(0);
            proxy.Impl();
            return proxy;
        }
        GameObject node = GameObject.Instantiate(Singleton<GameResMgr>.Instance.GetPrefab(PrefabName, PrefabSubFolderName.Builds)) as GameObject;
        return node.AddComponent<BuildProxy>();
    }

    public const string PrefabName = "Build_Proxy";
    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(this.ModelName, null, this.m_ModelVo);
    }
    public override void ClearCacheData()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateDayUpdate,this.DayUpdateHandler);
        m_DataStore.Clear();
        foreach (var pair in m_BuildStore)
        {
            // Live proxies go to PoolManager, and every index is emptied before the base cleanup.
            Singleton<PoolManager>.Instance.Recover(pair.Value);
        }
        m_BuildStore.Clear();
        m_BuildPositionStore.Clear();
        m_BuildTypeStore.Clear();
        base.ClearCacheData();
    }

    public List<Vector3> FindPathToBuild(Vector3 position,BuildProxy proxy)
    {
        return proxy.FindPath(position);
    }

    public BuildProxy GetNearValidBuildProxy(Vector3 position, BuildType type)
    {
        List<BuildProxy> list = GetBuild(type);
        if (list != null && list.Count > 0)
        {
            // Straight-line grid distance is stored on every proxy of the type, then the shared
            // list is sorted in place with BuildProxy's default comparer and the first proxy with
            // a path is returned.
            Vector2Int curPos = Singleton<MapManager>.Instance.GetIsoPosition(position);
            BuildProxy proxy = null;
            int amount = list.Count;
            for (int i = 0; i < amount; i++)
            {
                proxy = list[i];
                float distance = Vector2Int.Distance(curPos, proxy.IsoPosition);
                proxy.PathDistance = distance;
            }
            list.Sort();
            for (int i = 0; i < amount; i++)
            {
                if (FindPathToBuild(position, list[i]) != null)
                    return list[i];
            }
        }
        return null;
    }

    public bool IsUnlockBuild(int id)
    {
        return m_ModelVo.UnlockBuilds.Contains(id);
    }
    public bool IsUnlockBuilds(List<int> builds)
    {
        // A null or empty list counts as unlocked.
        if (builds != null && builds.Count > 0)
        {
            for (int i = builds.Count, j = 0; j < i; j++)
            {
                if (!IsUnlockBuild(builds[j]))
                    return false;
            }
            return true;
        }
        return true;
    }
    public bool IsUnlockProduce(int id)
    {
        return m_ModelVo.UnlockProduces.Contains(id);
    }
    public void UnlockBuild(int id)
    {
        var lo = BuildConfigLO.Get(id);
        // The research check comes first; an id that is already unlocked passes the check but
        // costs nothing and dispatches no event.
        if (Model<WalletModel, WalletModelEvent>.Instance.Research < lo.ResearchCost)
        {
            Singleton<PopMgr>.Instance.Show("科技点不足!");
            return;
        }
        if(!m_ModelVo.UnlockBuilds.Contains(id))
        {
            m_ModelVo.UnlockBuilds.Add(id);
            Model<WalletModel, WalletModelEvent>.Instance.Research -= lo.ResearchCost;
            DispatchEvent(BuildModelEventType.BuildUnlockUpdate,id);
        }
    }
    public void UnlockProduce(int id)
    {
        var lo = ProduceConfigLO.Get(id);
        // Same rule as UnlockBuild, for produce configs.
        if (Model<WalletModel, WalletModelEvent>.Instance.Research < lo.ResearchCost)
        {
            Singleton<PopMgr>.Instance.Show("科技点不足!");
            return;
        }
        if (!m_ModelVo.UnlockProduces.Contains(id))
        {
            m_ModelVo.UnlockProduces.Add(id);
            Model<WalletModel, WalletModelEvent>.Instance.Research -= lo.ResearchCost;
            DispatchEvent(BuildModelEventType.ProduceUnlockUpdate, id);
        }
    }
    /// <summary>
    /// 选中建筑，null为取消选中并关闭建筑菜单
    /// </summary>
    public void SetSelectBuild(BuildProxy build)
    {
        if (m_SelectBuild != null)
            m_SelectBuild.IsSelectBuild = false;
        m_SelectBuild = build;
        if (m_SelectBuild != null)
            m_SelectBuild.IsSelectBuild = true;
        else
            Singleton<UIManager>.Instance.Close(typeof(SelectBuildMenuPanel));
    }
    public int GetBuildCost(int baseId, int level)
    {
        // Returns the config's BuildCost for that base id.
        return BuildConfigLO.Get(baseId).BuildCost;
    }
    public int GetMoveBuildCost()
    {
        return GetBuildCost(BuildType.Move);
    }
    public int GetDismantleBuildCost()
    {
        return GetBuildCost(BuildType.Dismantle);
    }
    private int GetBuildCost(BuildType type)
    {
        // Move and dismantle prices come from the first building config of that type; 0 when none
        // exists.
        foreach (var pair in BuildConfigLO.Dictionary)
        {
            if (pair.Value.Type == type)
                return pair.Value.BuildCost;
        }
        return 0;
    }
    /// <summary>
    /// 修理费用(建筑加固的等级修理费)
    /// </summary>
    public int GetRepairCost(int level)
    {
        // The result of the level's repair value from BattleModel is rounded down to whole gold.
        return Mathf.FloorToInt(Model<BattleModel, BaseModelEvent>.Instance.GetBuildPro(DefenseBuildType.Common, DefenseBuildProType.Repair, level));
    }
    public int GetRepairAllCost()
    {
        int cost = 0;
        foreach (var pair in m_BuildStore)
        {
            if (IsNeedRepair(pair.Value))
                cost += GetRepairCost(pair.Value.Level);
        }
        return cost;
    }
    public void RepairAllBuilds()
    {
        // Gold is checked against the summed repair cost of all damaged repairable buildings
        // before any repair starts.
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < GetRepairAllCost())
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
            return;
        }
        foreach (var pair in m_BuildStore)
        {
            if (IsNeedRepair(pair.Value))
                Singleton<RepairManager>.Instance.RepairBuild(pair.Value);
        }
    }
    private bool IsNeedRepair(BuildProxy build)
    {
        // A building needs repair when its config allows repair and its Hp is below HpMax.
        return build.Lo.IsRepair && build.ProVo.Hp < build.ProVo.HpMax;
    }
    public int GetHomeAffectSize()
    {
        return m_HomeAffectSize;
    }
}
