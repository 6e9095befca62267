/*
 * Tracks wild enemy groups on the map: it loads or creates a cached WildEnemyModelVo, rebuilds a
 * pooled WildEnemyGroupHandler for each stored group, and spawns new groups on a timer once a
 * configured task is finished. InitModelCacheData must run before Init, because Init and every
 * later call read m_ModelVo. The current WildEnemyRuleLO is chosen by how many map parts are
 * enabled, and it sets the refresh time, the wave limit, enemy counts, levels and rewards. Store
 * (saved data) and m_HandlerStore (live handlers) share the group Id as key, and a kill removes
 * the group from both and dispatches Update, Remove and KillWaveUpdate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class WildEnemyModel: Model <WildEnemyModel, WildEnemyModelEvent>
{
    public override string ModelName
    {
        get{ return "WildEnemyModel";}
    }

    private WildEnemyModelVo m_ModelVo;

    public override void InitModelCacheData()
    {
        // 读取缓存数据
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<WildEnemyModelVo>(ModelName);
        // With no cached data the model starts locked with an empty store, so nothing spawns until
        // CheckUnlock sees the unlock task finished.
        if (m_ModelVo == null)
        {
            //构建数据
            m_ModelVo = new WildEnemyModelVo();
            m_ModelVo.IsUnLock = false;
            m_ModelVo.Store = new Dictionary<long, WildEnemyGroupVo>();
        }
    }

    /// <summary>
    /// Id of the spawn-check timer in TimerHeap; 0 means no timer is registered.
    /// </summary>
    private uint m_TimeId;

    /// <summary>
    /// Seconds between spawn checks, and also the amount each check adds to the saved CheckTime
    /// counter.
    /// </summary>
    private const float CheckTime = 5f;

    private Map.WildEnemyRuleLO m_RuleLo;

    public void Init()
    {
        var partAmount = Singleton<MapManager>.Instance.MapPartEnableAmount;
        m_RuleLo = Map.WildEnemyRuleLO.Get(partAmount);
        // Each group from Store already has its key, so UpdateEnemyGroups skips the Add branch and
        // does not change the dictionary during this enumeration; it only creates the missing live
        // handlers.
        if (m_ModelVo.Store.Count > 0)
        {
            var iter = m_ModelVo.Store.GetEnumerator();
            while (iter.MoveNext())
            {
                UpdateEnemyGroups(iter.Current.Value);
            }

            iter.Dispose();
        }

        Model<MapModel, MapModelEventType>.Instance.AddEventListener(MapModelEventType.MapPartChange,
            MapPartUpdateHandler);
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.TaskComplete, TaskUpdateHandler);
        // Both handlers are called once directly so the rule and unlock state are current without
        // waiting for the first event.
        MapPartUpdateHandler();
        TaskUpdateHandler();

        // TaskUpdateHandler above may already have unlocked and started the timer; the m_TimeId
        // check keeps a second timer from being added.
        if (m_TimeId <= 0 && m_ModelVo.IsUnLock)
        {
            m_TimeId = Singleton<TimerHeap>.Instance.AddTimer(CheckTime, CheckEnemyRunning);
        }
    }

    private void TaskUpdateHandler(IEventListener<TaskModelEvent> target = null, object args = null)
    {
        CheckUnlock();
    }

    private void CheckUnlock()
    {
        // 没有解锁进行解锁操作
        if (m_ModelVo.IsUnLock == false)
        {
            // The setting must hold an integer task id, or int.Parse throws.
            var task = int.Parse(Common.GameSettingLO.Get("Map_WildEnemyUnlockTask").Content);
            var isCompleted = Model<TaskModel, TaskModelEvent>.Instance.IsFinished(task);
            if (isCompleted)
            {
                m_ModelVo.IsUnLock = true;
                // Starting the counter at RefreshTime makes the CheckEnemyRunning call below reach
                // the threshold at once (RefreshTime + 5 >= RefreshTime), so the first group
                // spawns right after unlocking unless Store is already at WaveLimit.
                m_ModelVo.CheckTime = m_RuleLo.RefreshTime;
                // 额外执行检测刷新野怪操作
                CheckEnemyRunning();
                // 清除并且重新检查
                ClearTimeCheck();
                // Any old timer is removed first so only one spawn-check timer is ever registered.
                m_TimeId = Singleton<TimerHeap>.Instance.AddTimer(CheckTime, CheckEnemyRunning);
                return;
            }
        }
    }
    
    private void MapPartUpdateHandler(IEventListener<MapModelEventType> target = null, object args = null)
    {
        var partAmount = Singleton<MapManager>.Instance.MapPartEnableAmount;
        // Can be null if no rule matches the count; CheckEnemyRunning then does nothing.
        m_RuleLo = Map.WildEnemyRuleLO.Get(partAmount);
    }

    /// <summary>
    /// 更新敌人怪物组
    /// </summary>
    /// <param name="vo"></param>
    public void UpdateEnemyGroups(WildEnemyGroupVo vo)
    {
        // Adding to Store and creating the handler are checked separately, so the same vo can be
        // passed again without creating a second handler or firing duplicate events.
        if (m_ModelVo.Store.ContainsKey(vo.Id) == false)
        {
            m_ModelVo.Store.Add(vo.Id, vo);
        }

        if (m_HandlerStore.ContainsKey(vo.Id) == false)
        {
            var handler = Singleton<PoolManager>.Instance.Impl<WildEnemyGroupHandler>();
            handler.Init(vo, EnemyGroupKillHandler);
            m_HandlerStore.Add(vo.Id, handler);
            handler.StartHandler();

            
            // The actor AI refresh and the Update/Add events happen only when a new handler is
            // created.
            Singleton<MapManager>.Instance.UpdateActorAi();
            
            DispatchEvent(WildEnemyModelEvent.Update);
            DispatchEvent(WildEnemyModelEvent.Add);
        }
    }

    private void EnemyGroupKillHandler(WildEnemyGroupHandler handler)
    {
        // A group not in Store is ignored entirely, so a repeated kill callback for the same Id
        // does not raise KillWave twice.
        if (m_ModelVo.Store.ContainsKey(handler.Id))
        {
            m_ModelVo.Store.Remove(handler.Id);

            if (m_HandlerStore.ContainsKey(handler.Id))
            {
                m_HandlerStore.Remove(handler.Id);
                // The handler goes back to the pool and must not be used after this.
                Singleton<PoolManager>.Instance.Recover(handler);
            }

            m_ModelVo.KillWave += 1;
            
            DispatchEvent(WildEnemyModelEvent.Update);
            DispatchEvent(WildEnemyModelEvent.Remove);
            DispatchEvent(WildEnemyModelEvent.KillWaveUpdate);

        }
    }

    /// <summary>
    /// 检查是否需要刷新野怪
    /// </summary>
    private void CheckEnemyRunning()
    {
        if (m_RuleLo == null)
        {
            return;
        }

        // No time accumulates while the group count is at WaveLimit, so after a kill the counter
        // resumes from where it stopped.
        if (m_ModelVo.Store.Count >= m_RuleLo.WaveLimit)
        {
            return;
        }

        // Each call counts as one CheckTime interval; with RefreshTime 20, the fourth call reaches
        // 20 and spawns one group, and the counter then resets to 0.
        m_ModelVo.CheckTime += CheckTime;
        // 在检测时间满足以后检测刷新概率
        if (m_ModelVo.CheckTime >= m_RuleLo.RefreshTime)
        {
            // 随机一个野怪
            var vo = GetNewEnemyGroupVo();
            UpdateEnemyGroups(vo);
            m_ModelVo.CheckTime = 0;
        }
    }

    /// <summary>
    ///  获取随机一个野怪团
    /// </summary>
    /// <returns></returns>
    public WildEnemyGroupVo GetNewEnemyGroupVo()
    {
        var vo = new WildEnemyGroupVo();
        // Ids come from SystemModel keyed by this model's name, and they key both Store and
        // m_HandlerStore.
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(this.ModelName);
        vo.RuleId = m_RuleLo.id;
        // 随机刷新地点
        vo.BornIsoPosition = GetWildEnemyRandomBornIsoPosition();
        vo.PassTime = 0;
        vo.Enemys = new Dictionary<long, EnemyVo>();
        // All minions in one group share one randomly chosen model; the bosses draw their own
        // model separately below.
        var elm = RandomUtils.GetRandomElm(m_RuleLo.EnemyModels);
        var amount = m_RuleLo.EnemyAmount;
        for (var i = 0; i < amount; i++)
        {
            var enemy = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyVo(m_RuleLo.EnemyLevel, elm, "小怪");
            enemy.Type = ActorType.WildEnemy;
            enemy.ForceType = ForceType.Enemy;
            enemy.Name = "小怪";
            enemy.IdeaType = IdeaStateType.WildEnemy;
            enemy.Rewards = m_RuleLo.EnemyReward;
            vo.Enemys.Add(enemy.Id, enemy);
        }

        var bossElm = RandomUtils.GetRandomElm(m_RuleLo.EnemyModels);
        var bossAmount = m_RuleLo.BossAmount;
        for (var i = 0; i < bossAmount; i++)
        {
            var enemy = Model<BattleModel, BaseModelEvent>.Instance.GetBossVo(m_RuleLo.BossLevel, bossElm, "Boss");
            enemy.Name = "Boss";
            enemy.Type = ActorType.WildEnemy;
            enemy.ForceType = ForceType.Enemy;
            enemy.IdeaType = IdeaStateType.WildEnemy;
            enemy.Rewards = m_RuleLo.BossReward;
            vo.Enemys.Add(enemy.Id, enemy);
        }

        return vo;
    }

    public Vector2Int GetWildEnemyRandomBornIsoPosition()
    {
        var parts = Model<MapModel, MapModelEventType>.Instance.MapVo.MapParts;
        // Locked parts go into whiteParts and Enabled parts go into lockedParts; other part types
        // are left out.
        var whiteParts = new List<MapPartVo>();
        var lockedParts = new List<MapPartVo>();
        var partAmount = parts.Count;
        for (var i = 0; i < partAmount; i++)
        {
            var part = parts[i];
            if (part.Type == MapPartType.Locked)
            {
                whiteParts.Add(part);
            } 
            else if(part.Type == MapPartType.Enabled)
            {
                lockedParts.Add(part);
            }
        }

        var limit = int.Parse(Common.GameSettingLO.Get("Map_WildEnemyRefreshPartLimit").Content);
        // Example: 10 parts, 6 enabled, limit 4: since 6 > 4, rate = 6 / 10 = 0.6 is passed to
        // GetRandomHit, and a hit spawns on an enabled part while a miss spawns on a locked part.
        // At or below the limit, locked parts are always used.
        if (lockedParts.Count > limit)
        {
            var rate = (float) lockedParts.Count / partAmount;
            var hit = RandomUtils.GetRandomHit(rate);
            Singleton<LogMgr>.Instance.LogWarning("计算命中概率", rate, hit);
            if (hit)
            {
                // ToList passes a copy, so the random sort inside does not reorder these local
                // lists.
                return GetEnabledValidBornPosition(lockedParts.ToList());
            }
            else
            {
                return GetLockedValidBornPosition(whiteParts.ToList());
            }
        }
        else
        {
            return GetLockedValidBornPosition(whiteParts.ToList());
        }
    }

    /// <summary>
    /// 获取一个未解锁地块野怪出生的位置
    /// </summary>
    /// <returns></returns>
    private Vector2Int GetLockedValidBornPosition(List<MapPartVo> parts)
    {
        Singleton<LogMgr>.Instance.LogWarning("在未解锁地块刷新野怪");
        if (parts != null && parts.Count > 0)
        {
            // The parts are shuffled, and the center of the first part is returned. Example: x 10,
            // width 5 gives xMax 15 and cx = 10 + 5 / 2 = 12 by integer division.
            RandomUtils.RandomSort(parts);
            var item = 0;
            while (item < parts.Count)
            {
                var part = parts[item];
                var partRect = part.PartRect;
                var xMin = partRect.x;
                var xMax = xMin + partRect.width;
                var yMin = partRect.y;
                var yMax = yMin + partRect.height;
                var cx = xMin + (xMax - xMin) / 2;
                var cy = yMin + (yMax - yMin) / 2;
                return new Vector2Int(cx, cy);
            }
        }
        // Returned when no locked parts exist, so callers get the origin rather than an error.
        return Vector2Int.zero;
    }

    private Vector2Int GetEnabledValidBornPosition(List<MapPartVo> parts)
    {
        Singleton<LogMgr>.Instance.LogWarning("在已开启地块刷新野怪");
        if (parts != null && parts.Count > 0)
        {
            RandomUtils.RandomSort(parts);
            ANode node;
            var amount = parts.Count;
            // First pass: pick the first shuffled part in which every cell has a walkable node and
            // return its center; one missing or blocked cell rejects the part.
            for (var i = 0; i < amount; i++)
            {
                var part = parts[i];
                var partRect = part.PartRect;
                var full = true;
                for (var x = partRect.xMin; x < partRect.xMax; x++)
                {
                    for (var y = partRect.yMin; y < partRect.yMax; y++)
                    {
                        node = Singleton<MapManager>.Instance.GetNode(x, y);
                        if (node == null || node.Walkable == false)
                        {
                            full = false;
                            break;
                        }
                    }
                    if (full == false)
                    {
                        break;
                    }
                }

                if (full)
                {
                    var xMin = partRect.x;
                    var xMax = xMin + partRect.width;
                    var yMin = partRect.y;
                    var yMax = yMin + partRect.height;
                    var cx = xMin + (xMax - xMin) / 2;
                    var cy = yMin + (yMax - yMin) / 2;
                    return new Vector2Int(cx, cy);
                }
            }

            // Fallback when no part is fully walkable: return the iso position of the first
            // walkable node found, scanning parts in shuffled order and each part column by
            // column.
            for (var i = 0; i < amount; i++)
            {
                var part = parts[i];
                for (var x = part.PartRect.xMin; x < part.PartRect.xMax; x++)
                {
                    for (var y = part.PartRect.yMin; y < part.PartRect.yMax; y++)
                    {
                        node = Singleton<MapManager>.Instance.GetNode(x, y);
                        if (node != null && node.Walkable)
                        {
                            return node.IsoPosition;
                        }
                    }
                }
            }
        }

        return Vector2Int.zero;
    }

    #region 和敌人交互方法

    private Dictionary<long, WildEnemyGroupHandler> m_HandlerStore = new Dictionary<long, WildEnemyGroupHandler>();

    /// <summary>
    /// Linear search over all live handlers; returns null when no group holds the enemy Id.
    /// </summary>
    public WildEnemyGroupHandler GetGroupHandlerFormEnemy(long id)
    {
        WildEnemyGroupHandler handler = null;
        if (m_HandlerStore.Count > 0)
        {
            var iter = m_HandlerStore.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value.HasEnemy(id))
                {
                    handler = iter.Current.Value;
                    break;
                }
            }

            iter.Dispose();
        }

        return handler;
    }

    public int GetWildEnemyAmount()
    {
        return m_ModelVo.Store.Count;
    }

    public Vector3 GetValidPatrolPosition(long id, bool isValid = false)
    {
        var handler = GetGroupHandlerFormEnemy(id);
        if (handler != null)
        {
            return handler.GetValidPatrolPosition(isValid);
        }
        // Vector3.zero stands for no owning group.
        return Vector3.zero;
    }

    public Vector2Int GetNearGroup(Vector3 position)
    {
        if (m_HandlerStore.Count <= 0)
        {
            return Vector2Int.zero;
        }
        
        var curPoint = Singleton<MapManager>.Instance.GetIsoPosition(position);
        // Distance is measured to the nearest valid road point near each group's birth position,
        // but the birth position itself is returned. If no distance is below this start value, the
        // caller's own iso position is returned.
        var currentDistance = 999999f;
        var returnPoint = curPoint;
        var iter = m_HandlerStore.GetEnumerator();
        while (iter.MoveNext())
        {
            var targetPositionIso =
                Singleton<MapManager>.Instance.GetNearValidRoadIsoPosition(position, iter.Current.Value.Vo.BornIsoPosition, false);
            var distance = Vector2Int.Distance(curPoint, targetPositionIso);
            
            if (currentDistance > distance)
            {
                currentDistance = distance;
                returnPoint = iter.Current.Value.Vo.BornIsoPosition;
            }
        }
        iter.Dispose();
        return returnPoint;
    }

    /// <summary>
    /// Counts live handlers, while GetWildEnemyAmount counts saved groups in Store.
    /// </summary>
    public int GroupAmount => m_HandlerStore.Count;

    public void SetEnemyDead(long id)
    {
        var handler = GetGroupHandlerFormEnemy(id);
        if (handler != null)
        {
            handler.SetEnemyDead(id);
        }
    }

    private void ClearTimeCheck()
    {
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    /// <summary>
    /// 野怪出现的时间点(时)
    /// </summary>
    public int GetSpawnHour()
    {
        // Read and parsed from settings on every call; a non-integer value makes int.Parse throw.
        return int.Parse(Common.GameSettingLO.Get("Map_WildEnemySpawnHour").Content);
    }

    /// <summary>
    /// 野怪开始警告的时间点(时)
    /// </summary>
    public int GetWarningHour()
    {
        return int.Parse(Common.GameSettingLO.Get("Map_WildEnemyWarningHour").Content);
    }

    public int GetKillWave()
    {
        return m_ModelVo.KillWave;
    }

    #endregion

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(this.ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        // After this, any call that reads m_ModelVo fails until InitModelCacheData runs again.
        m_ModelVo = null;
        ClearTimeCheck();
        if (m_HandlerStore.Count > 0)
        {
            var iter = m_HandlerStore.GetEnumerator();
            while (iter.MoveNext())
            {
                // All live handlers are returned to the pool before the dictionary is cleared, so
                // none stay active after a reset.
                Singleton<PoolManager>.Instance.Recover(iter.Current.Value);
            }

            iter.Dispose();
            m_HandlerStore.Clear();
        }
        
        base.ClearCacheData();
    }
}
