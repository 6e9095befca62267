/*
 * One placed building on the map, reused through the pool. UpdateInfo binds a BuildVo and its
 * config, positions the object, builds the footprint, loads the store and takes a skin from the
 * pool; Recover releases all of it. The store is kept twice, as ItemVoData wrappers in m_Store and
 * as raw entries in the vo, and every change is mirrored in both, in the ItemModel cache and in
 * update events. Selection and affect-area markers are single renderers owned by BuildModel. Job
 * calls go to a parser set up by InitJobParser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Map;

/// <summary>
/// 地图上的建筑：由 BuildModel 从预制体 Build_Proxy 创建并回收
/// </summary>
public class BuildProxy : MonoBehaviourEventListener<BuildUpdateType>, IUnit, IPoolInstance, IComparable<BuildProxy>
{
    #region  Field

    // 工人头像容器(Build_Proxy 预制体上的子节点)
    private const string WorkerContainerName = "WorkerContainer";

    /// <summary>
    /// Saved building data. Most properties read or write through it, so UpdateInfo must bind it
    /// before use; it is null after Recover.
    /// </summary>
    private BuildVo m_Vo;
    private BuildConfigLO m_Lo;
    // 皮肤
    private BuildSkin m_Skin;
    // 占地范围
    private RectInt m_OccupationRect;
    private bool m_IsValid = true;
    private bool m_IsSelectBuild;
    private bool m_IsShowAffectArea;
    // 工作
    private JobType m_JobType;
    /// <summary>
    /// Null for buildings without work; every job method checks it before forwarding.
    /// </summary>
    private IJobParser m_JobParser;
    // 仓库
    private Dictionary<int, ItemVoData> m_Store = new Dictionary<int, ItemVoData>();
    // 在建筑内工作的角色头像
    private BuildWorkHandler m_WorkHandler;
    // 冷却
    private float m_StartTime;
    private float m_EndTime;
    // 攻击范围
    private RangePainter m_RangePainter;
    #endregion

    #region  Property
    public long Id { get { return m_Vo.Id; } }
    public BuildConfigLO Lo { get { return m_Lo; } }
    public BuildVo Vo { get { return m_Vo; } }
    public GameObject DisplayObject { get { return gameObject; } }
    public float PathDistance { get; set; }
    public bool IsShowName { get; set; }
    // 正在购物的居民
    public long Customer { get; set; }

    /// <summary>
    /// 是否正在限时拆除(这个版本的拆除是立即完成的)
    /// </summary>
    public bool IsDismantling { get; private set; }
    // 防御等级(按建筑类型)
    public int Level { get { return Model<DefenseModel, DefenseModelEventType>.Instance.GetLevel(m_Lo.Type); } }
    /// <summary>
    /// False when there is no ProVo; at Hp 0 or below the building counts as dead.
    /// </summary>
    public bool IsDead { get { return ProVo != null && ProVo.Hp <= 0; } }
    public ActorProVo ProVo { get { return m_Vo.ProVo; } }
    public Vector3 Position { get { return transform.position; } }

    public Vector2Int IsoPosition
    {
        get { return m_Vo.IsoPosition; }
        set
        {
            m_Vo.IsoPosition = value;
            // Needs m_Lo for the footprint size, which is why UpdateInfo loads the config first.
            // The occupation rect is not updated here; UpdateOccupationRect must follow a move.
            transform.position = IsometricUtils.FixBuildPositionZ(Singleton<MapManager>.Instance.GetWorldPosition(value), new Vector2Int(m_Lo.Width, m_Lo.Height));
        }
    }

    public DirectionType Direction
    {
        get { return m_Vo.Direction; }
        set
        {
            m_Vo.Direction = value;
            m_Skin.Direction = value;
        }
    }

    public bool Visible
    {
        get { return m_Skin.Visible; }
        set { m_Skin.Visible = value; }
    }

    public Color OverlayColor
    {
        get { return m_Skin.OverlayColor; }
        set { m_Skin.OverlayColor = value; }
    }

    // 是否在有效位置上(占地全部在已开放的地块)
    public bool IsValid { get { return m_IsValid; } }
    #endregion

    #region  FrameWork
    public void UpdateInfo(BuildVo vo)
    {
        m_Vo = vo;
        // Order matters: config before position (the setter reads Width and Height), position
        // before the footprint rect, and the rect before UpdateValidState.
        m_Lo = BuildConfigLO.Get(vo.BaseId);
        IsoPosition = vo.IsoPosition;
        UpdateOccupationRect();
        InitStore();

        // The old skin goes back to the pool before a new one is taken, so rebinding does not
        // leave two skins on the object.
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
        }
        m_Skin = Singleton<PoolManager>.Instance.Impl<BuildSkin>();
        m_Skin.Init(new SkinVo { PrefabName = m_Lo.PrefabName }, PrefabSubFolderName.Builds, transform);
        m_Skin.Direction = vo.Direction;
        if (!vo.IsPreview)
        {
            m_Skin.InitInputCollider(vo.Id, TagType.InputBuild);
        }

        // Created once and kept across pooling. If the prefab has no worker container it stays
        // null, and Entry and Exit do nothing.
        if (m_WorkHandler == null)
        {
            Transform workerRoot = transform.Find(WorkerContainerName);
            if (workerRoot != null)
            {
                m_WorkHandler = new BuildWorkHandler();
                m_WorkHandler.Init(workerRoot);
            }
        }
        // Runs after the skin exists because it sets OverlayColor on it.
        UpdateValidState();
    }

    public void UpdateOccupationRect()
    {
        // Example: at iso (4, 7), a 2 by 3 building covers x 4 to 5 and y 7 to 9, since xMax 6 and
        // yMax 10 are exclusive.
        m_OccupationRect = new RectInt(IsoPosition.x, IsoPosition.y, m_Lo.Width, m_Lo.Height);
    }

    public RectInt OccupationRect()
    {
        return m_OccupationRect;
    }

    /// <summary>
    /// 占地有未开放的地块时无效，显示为锁定颜色
    /// </summary>
    public void UpdateValidState()
    {
        m_IsValid = true;
        // The inner break leaves the column loop and the m_IsValid test stops the outer loop, so
        // scanning ends at the first tile that is missing or not Enabled.
        for (int i = m_OccupationRect.xMin; i < m_OccupationRect.xMax && m_IsValid; i++)
        {
            for (int j = m_OccupationRect.yMin; j < m_OccupationRect.yMax; j++)
            {
                MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(i, j);
                if (tile == null || tile.PartType != MapPartType.Enabled)
                {
                    m_IsValid = false;
                    break;
                }
            }
        }
        OverlayColor = m_IsValid ? Color.white : MapType.LockBuildColor;
    }

    public bool IsSelectBuild
    {
        get { return m_IsSelectBuild; }
        set
        {
            m_IsSelectBuild = value;
            // One select renderer is shared and reparented to the selected building. Deselecting
            // hides it only if it still hangs under this building, so clearing an old selection
            // does not hide the marker of a newer one.
            SpriteRenderer render = Model<BuildModel, BuildModelEventType>.Instance.BuildSelectRender;
            if (m_IsSelectBuild)
            {
                render.transform.SetParent(transform);
                render.transform.localPosition = Vector3.zero;
                render.gameObject.SetActive(true);
            }
            else if (render.transform.parent == transform)
            {
                render.gameObject.SetActive(false);
            }
        }
    }

    public Color SelectRenderOverlyColor
    {
        // Changes the shared renderer, so it affects whichever building currently holds it.
        set { Model<BuildModel, BuildModelEventType>.Instance.BuildSelectRender.color = value; }
    }

    // 影响范围(居民以家为中心的活动范围)
    public bool IsShowAffectArea
    {
        get { return m_IsShowAffectArea; }
        set
        {
            m_IsShowAffectArea = value;
            BuildAreaRender render = Model<BuildModel, BuildModelEventType>.Instance.BuildAreaRender;
            if (m_IsShowAffectArea)
            {
                // Refilled with the home affect size each time it is shown, then moved under this
                // building. Hiding uses the same parent check as IsSelectBuild.
                render.Fill(Model<BuildModel, BuildModelEventType>.Instance.GetHomeAffectSize());
                render.transform.SetParent(transform);
                render.transform.localPosition = Vector3.zero;
                render.gameObject.SetActive(true);
            }
            else if (render.transform.parent == transform)
            {
                render.gameObject.SetActive(false);
            }
        }
    }

    public bool IsShowAttackArea
    {
        set
        {
            // Drawn only when shown and the building has a positive attack range; the radius is
            // AtkRange times RangeScale. The painter is added once and reused, and turning it off
            // or having no range just clears it.
            if (value && ProVo != null && ProVo.AtkRange > 0)
            {
                if (m_RangePainter == null)
                {
                    m_RangePainter = gameObject.AddComponent<RangePainter>();
                }
                m_RangePainter.DrawCircle(ProVo.AtkRange * MapType.RangeScale, Vector3.zero);
            }
            else if (m_RangePainter != null)
            {
                m_RangePainter.Clear();
            }
        }
    }

    public void FixHp(int value)
    {
        // value may be negative. Example: Hp 30, HpMax 100 and value -50 clamp to 0; a later -10
        // leaves Hp at 0, so no HpRate event fires. Requires ProVo.
        int hp = Mathf.Clamp(ProVo.Hp + value, 0, ProVo.HpMax);
        if (ProVo.Hp == hp)
        {
            return;
        }
        ProVo.Hp = hp;
        DispatchEvent(BuildUpdateType.HpRate);
    }

    public void PopReward(RewardType type, int value, bool isCrit = false)
    {
        // Reward types with no pop style show nothing.
        if (ActorProUtils.GetPopRewardType(type) == RewardPopType.Null)
        {
            return;
        }
        var args = ActorProUtils.GetRewardPopArgs("Build:" + Id, type, value, isCrit);
        Singleton<RewardPopManager>.Instance.PlayPop(args, Position + new Vector3(0, 0.3f, 0));
    }

    public int CompareTo(BuildProxy other)
    {
        // Ascending by PathDistance, so sorting puts the nearest building first. PathDistance is
        // only stored here and must be set before sorting.
        return PathDistance.CompareTo(other.PathDistance);
    }
    #endregion

    #region  Path
    /// <summary>
    /// 建筑旁离指定位置最近的可行走格子
    /// </summary>
    public Vector2Int GetNearExitIsoPosition(Vector3 position)
    {
        return Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(position, IsoPosition);
    }

    /// <summary>
    /// 离指定位置最近的占地格子
    /// </summary>
    public Vector3 GetNearEntryPosition(Vector3 position)
    {
        Vector2Int iso = Singleton<MapManager>.Instance.GetIsoPosition(position);
        // xMax and yMax are exclusive, hence the minus one. Example: with a footprint of x 4 to 5,
        // a point at x 9 clamps to 5, the nearest footprint cell.
        iso.x = Mathf.Clamp(iso.x, m_OccupationRect.xMin, m_OccupationRect.xMax - 1);
        iso.y = Mathf.Clamp(iso.y, m_OccupationRect.yMin, m_OccupationRect.yMax - 1);
        return Singleton<MapManager>.Instance.GetWorldPosition(iso);
    }

    /// <summary>
    /// 是否已站在建筑门口
    /// </summary>
    public bool IsPrepareEntry(Vector3 position)
    {
        return Singleton<MapManager>.Instance.GetIsoPosition(position).Equals(GetNearExitIsoPosition(position));
    }

    public List<Vector3> FindPath(Vector3 position, bool isSmooth = true, bool isOffset = true)
    {
        // The path ends at the exit cell beside the building, not inside it.
        return Singleton<MapManager>.Instance.FindPath(position, GetNearExitIsoPosition(position), isSmooth, isOffset);
    }

    public void Entry(long actorId)
    {
        // Entry and Exit only add or remove the worker's avatar; they do not touch BindWorkers.
        if (m_WorkHandler != null)
        {
            m_WorkHandler.AddWorker(actorId);
        }
    }

    public void Exit(long actorId)
    {
        if (m_WorkHandler != null)
        {
            m_WorkHandler.RemoveWorker(actorId);
        }
    }
    #endregion

    #region  Worker
    public long BindWorker
    {
        // Single-worker view of BindWorkers: the first id, or 0 when there is none. Setting it
        // replaces the whole list with at most one id, and 0 or a negative value clears it.
        get { return m_Vo.BindWorkers.Count > 0 ? m_Vo.BindWorkers[0] : 0; }
        set
        {
            m_Vo.BindWorkers.Clear();
            if (value > 0)
            {
                m_Vo.BindWorkers.Add(value);
            }
            BindWorkerUpdate();
        }
    }

    public List<long> BindWorkers { get { return m_Vo.BindWorkers; } }

    public void AddBindWorker(long id)
    {
        // A duplicate id is ignored and fires no update.
        if (!m_Vo.BindWorkers.Contains(id))
        {
            m_Vo.BindWorkers.Add(id);
            BindWorkerUpdate();
        }
    }

    public void RemoveBindWorker(long id)
    {
        // Only an id that was actually removed fires the update.
        if (m_Vo.BindWorkers.Remove(id))
        {
            BindWorkerUpdate();
        }
    }

    private void BindWorkerUpdate()
    {
        DispatchEvent(BuildUpdateType.BindWorkerUpdate);
        // 指派了工人的工作不再公开
        if (m_JobParser != null)
        {
            m_JobParser.UpdateJobState();
        }
    }
    #endregion

    #region  Job
    public void InitJobParser()
    {
        // Hotel and Cave always get a job. Other types get a produce job only if their config
        // lists produces; otherwise the method returns and leaves m_JobParser as it was.
        switch (m_Lo.Type)
        {
            case BuildType.Hotel:
                m_JobType = JobType.Visitor;
                break;
            case BuildType.Cave:
                m_JobType = JobType.Cave;
                break;
            default:
                if (m_Lo.Produces == null || m_Lo.Produces.Count <= 0)
                {
                    return;
                }
                m_JobType = JobType.Produce;
                break;
        }
        // The parser comes from JobModel and goes back to the pool in Recover.
        m_JobParser = Model<JobModel, BaseModelEvent>.Instance.GetParser(m_JobType);
        if (m_JobParser != null)
        {
            m_JobParser.Init(this);
        }
    }

    public bool HasAnyValidJob(long actorId)
    {
        return m_JobParser != null && m_JobParser.HasAnyValidJob(actorId);
    }

    public void TakeJob(long actorId)
    {
        if (m_JobParser != null)
        {
            m_JobParser.TakeJob(actorId);
        }
    }

    public void AbandonJob(long actorId)
    {
        if (m_JobParser != null)
        {
            m_JobParser.AbandonJob(actorId);
        }
    }

    public void ExecuteJobTask(long actorId)
    {
        if (m_JobParser != null)
        {
            m_JobParser.ExecuteJobTask(actorId);
        }
    }

    public void SetJobTask(int id)
    {
        if (m_JobParser != null)
        {
            m_JobParser.SetJobTask(id);
        }
    }

    public void ClearJobTask()
    {
        if (m_JobParser != null)
        {
            m_JobParser.ClearJobTask();
        }
    }

    public bool IsValidShopping(long actorId)
    {
        // Free when no customer is set (0 or less) or when the asker is that customer. Example:
        // with Customer 12, only actor 12 may shop.
        return Customer <= 0 || Customer == actorId;
    }

    public bool IsExport
    {
        get { return m_Vo.IsExport; }
        set
        {
            m_Vo.IsExport = value;
            DispatchEvent(BuildUpdateType.ExportUpdate);
        }
    }

    public float StartTime { get { return m_StartTime; } }
    public float EndTime { get { return m_EndTime; } }
    #endregion

    #region  Store
    public Dictionary<int, ItemVoData> Store { get { return m_Store; } }

    public int StoreCapacity
    {
        get
        {
            // Sums item amounts, not item kinds: 3 of one item and 5 of another give 8.
            int amount = 0;
            foreach (var item in m_Store)
            {
                amount += item.Value.Vo.Amount;
            }
            return amount;
        }
    }

    public int StoreCapacityMax { get { return m_Lo.Capacity; } }

    public bool HasValidCapacity()
    {
        // Strictly less: a building with Capacity 8 that holds 8 has no room. Only one free unit
        // is checked, not the size of an incoming amount.
        return StoreCapacity < StoreCapacityMax;
    }

    private void InitStore()
    {
        // Each saved ItemVo is wrapped and registered in the ItemModel cache for this building.
        // Recover empties m_Store, so each binding of a pooled proxy starts empty.
        foreach (var item in m_Vo.Store)
        {
            ItemVoData data = new ItemVoData
            {
                Vo = item.Value
            };
            m_Store.Add(item.Key, data);
            Model<ItemModel, BaseModelEvent>.Instance.AddItemCache(data, this);
        }
    }

    public bool HasItem(int id, int amount)
    {
        return m_Store.ContainsKey(id) && m_Store[id].Vo.Amount >= amount;
    }

    public ItemVoData GetItem(int id)
    {
        if (m_Store.ContainsKey(id))
        {
            return m_Store[id];
        }
        return null;
    }

    public int GetItemAmount(int id)
    {
        if (m_Store.ContainsKey(id))
        {
            return m_Store[id].Vo.Amount;
        }
        return 0;
    }

    public ItemVoData GetAnyItem()
    {
        // Returns the first entry in dictionary enumeration order, which is not a defined order;
        // null when the store is empty.
        foreach (var item in m_Store)
        {
            return item.Value;
        }
        return null;
    }

    public void AddItemToStore(ItemVoData voData)
    {
        if (m_Store.ContainsKey(voData.Id))
        {
            // Existing id: only the amount grows, in place.
            m_Store[voData.Id].Vo.Amount += voData.Vo.Amount;
        }
        else
        {
            // New id: a Clone of the incoming vo is tagged with this building's Id and added to
            // m_Store, the saved vo store and the ItemModel cache.
            var vo = voData.Vo.Clone<ItemVo>();
            vo.FromBuild = Id;
            ItemVoData data = new ItemVoData
            {
                Vo = vo
            };
            m_Store.Add(data.Id, data);
            m_Vo.Store.Add(data.Id, vo);
            Model<ItemModel, BaseModelEvent>.Instance.AddItemCache(data, this);
        }
        StoreUpdate();
    }

    public void RemoveItemFromStore(int id, int amount)
    {
        if (m_Store.ContainsKey(id))
        {
            var item = m_Store[id];
            // Example: holding 5 and removing 7 leaves -2, so the item is dropped from both stores
            // and the cache. An absent id changes nothing and fires no event.
            item.Vo.Amount -= amount;
            if (item.Vo.Amount <= 0)
            {
                m_Store.Remove(id);
                m_Vo.Store.Remove(id);
                Model<ItemModel, BaseModelEvent>.Instance.RemoveItemCache(item, this);
            }
            StoreUpdate();
        }
    }

    private void StoreUpdate()
    {
        // Notifies this building's listeners, then BuildModel listeners with the building Id, then
        // refreshes job state.
        DispatchEvent(BuildUpdateType.CapacityUpdate);
        Model<BuildModel, BuildModelEventType>.Instance.DispatchEvent(BuildModelEventType.CapacityUpdate, Id);
        // 仓库有空位后重新开放生产
        if (m_JobParser != null)
        {
            m_JobParser.UpdateJobState();
        }
    }
    #endregion

    #region  Impl
    public void Impl()
    {
        gameObject.SetActive(true);
    }

    public void Recover()
    {
        // Teardown mirrors UpdateInfo and InitJobParser: the job parser leaves the JobModel cache
        // and goes back to the pool, items leave the ItemModel cache, and worker avatars are
        // cleared.
        if (m_JobParser != null)
        {
            Model<JobModel, BaseModelEvent>.Instance.RemoveJobCache(m_JobType, this);
            Singleton<PoolManager>.Instance.Recover(m_JobParser);
            m_JobParser = null;
        }
        foreach (var item in m_Store)
        {
            Model<ItemModel, BaseModelEvent>.Instance.RemoveItemCache(item.Value, this);
        }
        m_Store.Clear();
        if (m_WorkHandler != null)
        {
            m_WorkHandler.Clear();
        }
        // Goes through the setters so the shared renderers are hidden only if this building still
        // holds them.
        if (m_IsSelectBuild)
        {
            IsSelectBuild = false;
        }
        if (m_IsShowAffectArea)
        {
            IsShowAffectArea = false;
        }
        if (m_RangePainter != null)
        {
            m_RangePainter.Clear();
        }
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }
        // Listeners are dropped so the next binding starts with none.
        ClearEventListener();
        Customer = 0;
        PathDistance = 0;
        m_StartTime = 0;
        m_EndTime = 0;
        // With vo and config nulled, UpdateInfo must run before the proxy is used again;
        // m_WorkHandler is kept.
        m_Vo = null;
        m_Lo = null;
        gameObject.SetActive(false);
    }
    #endregion
}
