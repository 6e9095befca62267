/*
 * Drives one cave spawn point: it spawns enemies on a timer until its count runs out, tracks them,
 * and raises Remove once none are left to spawn or alive. Init and AddEnemyWave both go through
 * UpdateState, which reloads the cave rule, picks a random enemy template, rebuilds saved enemies
 * not yet on the map, and starts the spawn timer. SetEnemyDie takes an enemy off the map, drops
 * its reward and updates both enemy stores. The Vo's EnemyStore holds the saved enemy data, while
 * m_Store lists the ids of actors this spawner put on the map.
 */
using Map;
using Actor;

public class CaveEnemySpawner : EventListener<CaveEnemySpawnEventType>, IPoolInstance
{
    //管理器详细信息
    private CaveEnemySpawnVo m_Vo;
    //出怪点配置数据
    CaveRuleLO m_RuleLo;
    //出怪模板配置数据
    MonsterTemplateConfigLO m_EnemyTemplateLo;

    //出怪间隔
    const float EnemySpawnInterval = 0.6f;
    //出怪定时器
    uint m_TimerId;

    /// <summary>
    /// Ids of enemy actors this spawner has placed on the map; Recover removes exactly these, and
    /// SaveCache saves their positions.
    /// </summary>
    private System.Collections.Generic.List<long> m_Store = new System.Collections.Generic.List<long>();

    public void Init(CaveEnemySpawnVo vo)
    {
         m_Vo = vo;
        UpdateState();
    }

    private void UpdateState()
    {
        m_RuleLo = Model<CaveModel, CaveModelEventType>.Instance.GetCaveLo();

        // A new template is drawn on every UpdateState call, so each added wave may use a
        // different skin and attack range from the one before.
        int id = RandomUtils.GetRandomElm<int>(m_RuleLo.EnemyTemplates);
        m_EnemyTemplateLo = MonsterTemplateConfigLO.Get(id);

        //重连进来处理
        if(m_Vo.EnemyStore.Count > 0)
        {
            // Enemies saved in the Vo but missing from m_Store, as after a reconnect, are rebuilt
            // as actors; the Contains check keeps an enemy from being added twice.
            var itor = m_Vo.EnemyStore.GetEnumerator();
            while(itor.MoveNext())
            {
                if(!m_Store.Contains(itor.Current.Value.Id))
                {
                    var enemy = Singleton<PoolManager>.Instance.Impl<CaveSpawnEnemyActor>();
                    var evo = itor.Current.Value;
                    enemy.Init(evo);
                    m_Store.Add(evo.Id);
                    Singleton<MapManager>.Instance.AddUnit(enemy, true);
                    enemy.FreeActor();
                }
            }
            itor.Dispose();
        }

        // A timer starts only when none is running and enemies remain. For example, with 3 left,
        // the spawn that takes the count from 1 to 0 clears the timer.
        if (m_TimerId <= 0 && m_Vo.LeftSpawnEnemies > 0)
        {
            m_TimerId = Singleton<TimerHeap>.Instance.AddTimer(EnemySpawnInterval, SpawnEnemy);
        }
    }

    //出兵
    private void SpawnEnemy()
    {
        EnemyVo vo = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyVo(m_RuleLo.EnemyLevel, m_EnemyTemplateLo.SkinPath, "CaveSpawnEnemy", m_EnemyTemplateLo.IsReverse, m_EnemyTemplateLo.AtkRange);
        vo.Name = "CaveSpawnEnemy";
        vo.Type = ActorType.CaveSpawnEnemy;
        vo.ForceType = ForceType.Enemy;
        vo.IdeaType = IdeaStateType.CaveSpawnEnemy;
        vo.SkinVo.Name = vo.Name;
        vo.Natures = m_EnemyTemplateLo.Natures;
        // Enemies appear at the world position of the spawn point's map cell and keep the spawn
        // point's id in EntryBuildId.
        vo.Position = Singleton<MapManager>.Instance.GetWorldPosition(m_Vo.IsoPosition);
        vo.EntryBuildId = m_Vo.Id; 

        // Dictionary.Add throws if an enemy with the same id is already stored.
        m_Vo.EnemyStore.Add(vo.Id, vo);

        CaveSpawnEnemyActor enemy = Singleton<PoolManager>.Instance.Impl<CaveSpawnEnemyActor>();
        enemy.Init(vo);
        Singleton<MapManager>.Instance.AddUnit(enemy, true);
        m_Store.Add(vo.Id);
        enemy.FreeActor();
        
        // Reaching zero stops spawning, but CheckComplete raises Remove only once every stored
        // enemy has also died.
        m_Vo.LeftSpawnEnemies--;
        if (m_Vo.LeftSpawnEnemies <= 0)
        {
            ClearTimer();
            CheckComplete();
        }
    }

    //怪物死亡
    public void SetEnemyDie(long id)
    {
        // Only enemies this spawner placed are removed, rewarded and counted as kills; unknown ids
        // go straight to the store cleanup.
        int index = m_Store.IndexOf(id);
        if (index >= 0)
        {
            var enemy =  Singleton<MapManager>.Instance.GetUnit<CaveSpawnEnemyActor>(m_Store[index]);
            Singleton<MapManager>.Instance.RemoveUnit((IUnit)enemy, false);
            m_Store.Remove(id);

            // Rewards come from the rule's SpawnEnemyRewards with factor 1f and drop at the dead
            // enemy's position.
            var list = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(m_RuleLo.SpawnEnemyRewards, 1f);
            if(list != null)
            {
                //掉落奖励
                list.WriteIn(enemy.Position, true);
            }

            enemy.LockActor();
            enemy.PlayDeadThenRecover();

            Model<UserModel, UserModelEventType>.Instance.AddKillEnemyLog(1);
        }

        // The saved entry is removed even when the actor was not tracked, so a dead enemy is not
        // rebuilt on the next UpdateState.
        if (m_Vo.EnemyStore.ContainsKey(id))
        {
            m_Vo.EnemyStore.Remove(id);
        }

        CheckComplete();
    }

    //检查下完成没有
    private void CheckComplete()
    {
        // Remove is raised when nothing is left to spawn and no saved enemy remains. For example,
        // LeftSpawnEnemies 0 with two live enemies waits for both SetEnemyDie calls.
        if (m_Vo.LeftSpawnEnemies <= 0 && m_Vo.EnemyStore.Count <= 0)
        {
            ClearTimer();
            DispatchEvent(CaveEnemySpawnEventType.Remove, null);
        }
    }

    //清理定时器
    private void ClearTimer()
    {
        if (m_TimerId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimerId);
            m_TimerId = 0;
        }
    }

    public void AddEnemyWave()
    {
        m_RuleLo = Model<CaveModel, CaveModelEventType>.Instance.GetCaveLo();
        // A wave adds the rule's EnemySpawnAmount to whatever is left, so 2 left plus 5 gives 7,
        // and UpdateState restarts the timer if it had stopped.
        m_Vo.LeftSpawnEnemies += m_RuleLo.EnemySpawnAmount;
        UpdateState();
    }

    public CaveEnemySpawnVo Vo
    {
        get { return m_Vo; }
    }

    public long Id
    {
        get{return m_Vo.Id;}
    }

    public void SaveCache()
    {
        // Units no longer on the map are skipped.
        if (m_Store.Count > 0)
        {
            for (int i = 0; i < m_Store.Count; i++)
            {
                var unit = Singleton<MapManager>.Instance.GetUnit(m_Store[i]);
                if(unit != null)
                {
                    unit.SavePosition();
                }
            }
        }
    }

    public void Impl()
    {
    }

    public void Recover()
    {
        // Returning to the pool removes every tracked actor from the map, drops the data
        // references and listeners, and stops the timer so no spawn runs on a recycled object.
        if (m_Store != null)
        {
            for (int i = 0; i < m_Store.Count; i++)
            {
                Singleton<MapManager>.Instance.RemoveUnit(m_Store[i], true);
            }
            m_Store.Clear();
        }

        m_Vo = null;
        m_RuleLo = null;
        m_EnemyTemplateLo = null;
        ClearTimer();
        ClearEventListener();
    }
}
