/*
 * Manages one pooled wild-enemy group on the map. After Init, StartHandler spawns a random number
 * of the group's enemies that are not yet on the map as pooled WildEnemyActors placed near the
 * group's birth tile. SetEnemyDead removes a dead enemy, grants its rewards and spawns more while
 * the group still has enemies; when none are left, the completion handler fires once. Recover
 * returns every spawned actor to the pool.
 */
using DG.Tweening;
using Map;
using System.Collections.Generic;
using UnityEngine;

public class WildEnemyGroupHandler : IPoolInstance
{
    private WildEnemyGroupVo m_Vo;
    private WildEnemyRuleLO m_Lo;
    private System.Action<WildEnemyGroupHandler> m_Handler;
    private const float EnemyBornInterval = 1f;
    /// <summary>
    /// Enemies currently on the map, keyed by enemy id; a subset of m_Vo.Enemys.
    /// </summary>
    private Dictionary<long, WildEnemyActor> m_AppearEnemyStore = new Dictionary<long, WildEnemyActor>();

    public void Init(WildEnemyGroupVo vo, System.Action<WildEnemyGroupHandler> handler = null)
    {
        m_Vo = vo;
        m_Lo = WildEnemyRuleLO.Get(vo.RuleId);
        m_Handler = handler;
    }
    public void StartHandler()
    {
        CreateEnemy();
    }
    private void CreateEnemy()
    {
        // Example: with 5 enemies in the group and 2 already spawned, createEnemyNum is 3.
        // getEnemyNum is then drawn from RandomUtils between 1 and 3, and that many unspawned
        // enemies are placed in dictionary order.
        if (m_Vo.Enemys.Count > 0)
        {
            int createEnemyNum = m_Vo.Enemys.Count - m_AppearEnemyStore.Count;
            if (createEnemyNum > 0)
            {
                int getEnemyNum = RandomUtils.GetRandom(1, createEnemyNum);
                foreach (var enemyVo in m_Vo.Enemys)
                {
                    if (!m_AppearEnemyStore.ContainsKey(enemyVo.Key))
                    {
                        var enemy = enemyVo.Value;
                        var actor = Singleton<PoolManager>.Instance.Impl<WildEnemyActor>();
                        // Always uses the scatter around the birth tile, not the walkable-tile
                        // search.
                        enemy.Position = GetValidPatrolPosition(false);
                        actor.Init(enemy);
                        MapManager.Instance.AddActor(actor);
                        m_AppearEnemyStore.Add(enemy.Id, actor);
                        actor.FreeActor();
                        getEnemyNum--;
                        if (getEnemyNum <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// With isValid set, picks a random walkable node inside the map part that holds the birth
    /// tile; if there is none, the result stays at Vector3.zero. Otherwise, jitters the birth
    /// tile's world position by up to ±0.8 on x and ±0.4 on y. Either result then has its z
    /// adjusted by IsometricUtils.FixActorPositionZ.
    /// </summary>
    public Vector3 GetValidPatrolPosition(bool isValid = false)
    {
        Vector3 ret = Vector3.zero;
        if (isValid)
        {
            var curTie = MapModel.Instance.GetTile(m_Vo.BornIsoPosition.x, m_Vo.BornIsoPosition.y);
            var curPatroltPart = MapModel.Instance.GetMapPart(curTie.TileVo.ParentPart.x, curTie.TileVo.ParentPart.y);
            var validTiles = new List<Vector3>();
            // The PartRect bounds are half-open: xMin and yMin are included, xMax and yMax are
            // not.
            for (int j = curPatroltPart.PartRect.xMin; j < curPatroltPart.PartRect.xMax; j++)
            {
                for (int i = curPatroltPart.PartRect.yMin; i < curPatroltPart.PartRect.yMax; i++)
                {
                    var node = MapManager.Instance.GetNode(j, i);
                    if (node != null && node.Walkable)
                    {
                        validTiles.Add(node.Position);
                    }
                }
            }
            if (validTiles.Count > 0)
            {
                ret = RandomUtils.GetRandomElm(validTiles);
            }
        }
        else
        {
            ret = MapManager.Instance.GetWorldPosition(m_Vo.BornIsoPosition);
            ret.x += RandomUtils.GetRandom(-0.8f, 0.8f);
            ret.y += RandomUtils.GetRandom(-0.4f, 0.4f);
        }


        return IsometricUtils.FixActorPositionZ(ret);
    }
    public bool HasEnemy(long id)
    {
        return m_AppearEnemyStore.ContainsKey(id);
    }
    public void SetEnemyDead(long id)
    {
        if (m_AppearEnemyStore.ContainsKey(id))
        {
            var eh = m_AppearEnemyStore[id];
            MapManager.Instance.RemoveActor(eh);
            var evo = eh.Vo as EnemyVo;
            // Rewards are granted only when the enemy has a non-empty reward list. They are
            // written to the roles returned by the actor's battle relations with ForceType.Enemy.
            if (evo != null && evo.Rewards != null && evo.Rewards.Count > 0)
            {
                var rewardList = RewardModel.Instance.GetRewardList(evo.Rewards);
                if (rewardList != null)
                {
                    var roleIds = eh.GetBattleRelations(ForceType.Enemy);
                    rewardList.WriteIn(roleIds);
                }
            }

            m_AppearEnemyStore.Remove(id);
            // Removing the enemy from the group data as well keeps it from ever spawning again.
            if (m_Vo.Enemys.ContainsKey(id))
            {
                m_Vo.Enemys.Remove(id);    
            }
            eh.LockActor();
            eh.PlayDeadThenRecover();
            // While the group still has enemies, the death is followed by another spawn round;
            // otherwise the group is complete.
            if (m_Vo.Enemys.Count > 0)
            {
                CreateEnemy();
            }
            else
            {
                Complete();
            }

        }
    }
    private void Complete()
    {
        {
            LogMgr.Instance.Log("野怪点被清除。");
            if (m_Handler != null)
            {
                // The handler is cleared before it is invoked, so completion is reported at most
                // once.
                var tmp = m_Handler;
                m_Handler = null;
                tmp.Invoke(this);
            }
        }
    }
    public long Id
    {
        get
        {
            return m_Vo.Id;
        }
    }
    public WildEnemyGroupVo Vo
    {
        get
        {
            return m_Vo;
        }
    }

    #region IPoolInstance
    public void Impl()
    {
    }
    /// <summary>
    /// Spawned actors are locked and returned to the pool here, so a recycled handler starts with
    /// an empty store.
    /// </summary>
    public void Recover()
    {
        m_Vo = null;
        m_Lo = null;
        if (m_AppearEnemyStore.Count > 0)
        {
            foreach (var v in m_AppearEnemyStore)
            {
                var enemy = v.Value;
                enemy.LockActor();
                PoolManager.Instance.Recover(enemy);
            }
            m_AppearEnemyStore.Clear();
        }
        m_Handler = null;
    }
    #endregion
}
