/*
 * Runs explorations of locked map parts as background battles. The public CreateExploreBattle
 * checks the part and fighters, charges gold, builds an ExploreVo keyed by the part index, and
 * starts a battle whose result comes back to BattleCompleteHandler. Victory goes to
 * ExploreComplete, which pays rewards and enables the parent part, while any other result goes to
 * RemoveExploreVo, which relocks the part. The same index keys the saved DataStore and the pooled
 * bubble store, so entries are added and removed from both together. InitModelCacheData must run
 * before Init, which rebuilds battles and bubbles for explorations loaded from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using SuperScrollView;
using UnityEngine;

public class ExploreModel : Model<ExploreModel, ExploreModelEventType>
{
    /// <summary>
    /// Saved exploration data, loaded from the user cache or created empty; its keys are map part
    /// indexes.
    /// </summary>
    private ExploreModelVo m_ModelVo;
    /// <summary>
    /// 广告奖励条件
    /// </summary>
    private string m_AdvertisingRewardCondition;
    /// <summary>
    /// 广告奖励倍数
    /// </summary>
    private float m_AdvertisingRewardFactor;
    /// <summary>
    /// 广告展示id
    /// </summary>
    private string m_AdvertisingSid;

    /// <summary>
    /// 战斗提示缓存字典
    /// </summary>
    private Dictionary<int, ExploringDesc> m_ExploringTextStore = new Dictionary<int, ExploringDesc>();

    public override string ModelName => "ExploreModel";

    /// <summary>
    /// Falls back to an empty store when nothing is cached, then reads the ad reward settings; the
    /// factor is parsed with the invariant culture so a value such as 1.5 reads the same under any
    /// device locale.
    /// </summary>
    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<ExploreModelVo>(ModelName);
        if(null == m_ModelVo)
        {
            m_ModelVo = new ExploreModelVo();
        }
        
        Common.GameSettingLO conditionSetting = Common.GameSettingLO.Get("User_ExploreAdvertisingRewardUnlock");
        m_AdvertisingRewardCondition = conditionSetting.Content;
        Common.GameSettingLO factorSetting = Common.GameSettingLO.Get("User_ExploreAdvertisingRewardFactor");
        m_AdvertisingRewardFactor = float.Parse(factorSetting.Content, CultureInfo.InvariantCulture);
        Common.GameSettingLO sidSetting = Common.GameSettingLO.Get("Advertising_ExploreRewardSID");
        m_AdvertisingSid = sidSetting.Content;
    }

    public void Init()
    {
        // Each cached exploration gets a fresh battle, map state and bubble; isInit stays false
        // here, so the dispatch log line is only written when an exploration is first created.
        foreach (ExploreVo exploreVo in m_ModelVo.DataStore.Values)
        {
            CreateExploreBattle(exploreVo);
        }
    }

    /// <summary>
    /// 获取地块对应的探索数据对象
    /// </summary>
    public ExploreVo GetExploreVo(MapPartVo partVo)
    {
        // Keyed by the part index, so there is at most one exploration per map part.
        if (m_ModelVo.DataStore.ContainsKey(partVo.Index))
        {
            return m_ModelVo.DataStore[partVo.Index];
        }
        return null;
    }

    /// <summary>
    /// 获取探索对象数据对象
    /// </summary>
    public ExploreVo GetExploreVo(int index)
    {
        if (m_ModelVo.DataStore.ContainsKey(index))
        {
            return m_ModelVo.DataStore[index];
        }
        return null;
    }
    
    /// <summary>
    /// 创建探索数据
    /// </summary>
    /// <param name="partVo">目标地块</param>
    /// <param name="fighters">参数英雄id</param>
    public void CreateExploreBattle(MapPartVo partVo, List<long> fighters)
    {
        // Checks run in order: the part must be Locked, there must be at least one fighter, no
        // exploration may already run on this part, and gold must cover the cost; each failure
        // shows a popup and changes nothing.
        if (MapPartType.Locked != partVo.Type)
        {
            Singleton<PopMgr>.Instance.Show("当前地图块不是锁定类型，不可探索。");
            return;
        }
        if(null == fighters || fighters.Count <= 0)
        {
            Singleton<PopMgr>.Instance.Show("没有参战单位，不可探索。");
            return;
        }
        if (m_ModelVo.DataStore.ContainsKey(partVo.Index))
        {
            Singleton<PopMgr>.Instance.Show("正在探索指定区域。");
            return;
        }
        int cost = Singleton<BattleManager>.Instance.GetBattleCost(fighters);
        if (cost > WalletModel.Instance.Gold)
        {
            Singleton<PopMgr>.Instance.Show("金币不足。");
            return;
        }

        // Gold is paid only after every check has passed.
        WalletModel.Instance.Gold -= cost;
        
        ExploreVo exploreVo = GetNewExploreVo(partVo, fighters);
        // Stored under the part index, the same key the battle reports back and the bubble store
        // uses.
        m_ModelVo.DataStore.Add(exploreVo.Id, exploreVo);
        CreateExploreBattle(exploreVo, true);
        
        Singleton<PopMgr>.Instance.Show(
            "已委任" + 
            ColorUtils.SetTextColor($"[{ActorProUtils.GetActorsName(fighters, ",")}]", QualityUtils.GetColor(QualityType.Green)) + 
            "前往目的地探索。");
    }

    /// <summary>
    /// 创建探索数据
    /// </summary>
    private void CreateExploreBattle(ExploreVo vo, bool isInit = false)
    {
        // Marks the part as Exploring and redraws it; GetMapPart(vo.Id) works because the
        // exploration id is the part index.
        MapPartVo mapPartVo = MapModel.Instance.GetMapPart(vo.Id);
        mapPartVo.Type = MapPartType.Exploring;
        Singleton<MapManager>.Instance.RefreshPart(mapPartVo);
        
        // The exploration id is passed as the battle's extra argument and comes back as args[0] in
        // BattleCompleteHandler; the returned battle index replaces any earlier one, since Init
        // recreates the battle.
        vo.ConfigVo.Index = Singleton<BattleManager>.Instance.CreateBattle(vo.ConfigVo, BattleCompleteHandler, vo.Id);
        
        //显示探索气泡
        ExploringDesc exploringDesc = Singleton<PoolManager>.Instance.Impl<ExploringDesc>();
        exploringDesc.Init(vo);
        // Dictionary.Add throws on a repeated id, so each exploration may be set up only once
        // until its bubble is recovered.
        m_ExploringTextStore.Add(vo.Id, exploringDesc);

        DispatchEvent(ExploreModelEventType.Start);

        if (isInit)
        {
            string log = $"{ColorUtils.SetTextColor($"{ActorProUtils.GetActorsName(vo.Fighters, ",")}", "#FF9900")}被委任前往探险。";
            Singleton<BattleManager>.Instance.AddBattleLog(vo.ConfigVo.Index, log);
        }
    }

    /// <summary>
    /// 获取探索数据
    /// </summary>
    private ExploreVo GetNewExploreVo(MapPartVo partVo, List<long> fighters)
    {
        // The rule is picked by how many map parts are enabled, and its id is saved so rewards
        // later follow this same rule.
        Map.ExploreRuleLO ruleLo = Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        
        ExploreVo vo = new ExploreVo();
        vo.Id = partVo.Index;
        // The exploration position is the centre of the part rectangle by integer division; e.g. x
        // 10 and width 5 give 12.
        int x = partVo.PartRect.x + partVo.PartRect.width / 2;
        int y = partVo.PartRect.y + partVo.PartRect.height / 2;
        vo.IsoPosition = new Vector2Int(x, y);
        vo.RuleId = ruleLo.id;
        vo.Fighters = fighters.ToList();
        vo.Distance = ruleLo.Distance;
        vo.MapTileName = ruleLo.Map;
        List<float> distances = new List<float>();
        // Splits the distance into EventAmount*3+2 equal steps and keeps the points from 0 up to
        // total-2 steps. It then drops the start and first step, takes the last point for the
        // boss, and removes points at random until EventAmount remain, still ascending. E.g.
        // EventAmount 2, Distance 80: total 8, step 10, points 0 to 60; the boss gets 60, leaving
        // 20, 30, 40, 50, of which two are kept.
        int total = ruleLo.EventAmount * 3 + 2;
        float dis = ruleLo.Distance / total;
        while (distances.Count < total - 1)
        {
            distances.Add(distances.Count * dis);
        }
        //移除出发地点和Boss出现的点
        distances.RemoveAt(0);
        distances.RemoveAt(0);
        float bossDis = distances[distances.Count-1];
        distances.RemoveAt(distances.Count-1);
        while (distances.Count > ruleLo.EventAmount)
        {
            int remove = RandomUtils.GetRandom(0, distances.Count - 1);
            distances.RemoveAt(remove);
        }

        vo.Events = new List<BattleEventVo>();
        // The fill list has EventAmount+1 entries with the boss last, so Box and Enemy events take
        // the remaining distances from the front, nearest first, and the boss takes bossDis.
        List<ExplorePointEventType> eventFillList = GetEventFillList(ruleLo);
        for (int i = 0, count = eventFillList.Count; i < count; i++)
        {
            ExplorePointEventType eventType = eventFillList[i];
            BattleEventVo eventVo = new BattleEventVo();
            List<EnemyVo> enemies = new List<EnemyVo>();
            float eventDistance = 0f;
            // -1 means the event gives no box reward; only Box events overwrite it with the rule's
            // BoxReward.
            int box = -1;
            string boxModel = RandomUtils.GetRandomElm(ruleLo.BoxModel);
            string enemyModel = RandomUtils.GetRandomElm(ruleLo.EnemyModels);
            string bossModel = RandomUtils.GetRandomElm(ruleLo.BossModels);
            switch (eventType)
            {
                case ExplorePointEventType.Box:
                    box = ruleLo.BoxReward; //随机宝箱获得装备的数量
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetBoxList(1, boxModel, "宝箱"));
                    eventDistance = distances[0];
                    distances.RemoveAt(0);
                    break;
                case ExplorePointEventType.Enemy:
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, enemyModel, "小怪"));
                    eventDistance = distances[0];
                    distances.RemoveAt(0);
                    break;
                case ExplorePointEventType.Boss:
                    // A boss event also brings the rule's usual number of ordinary enemies along
                    // with the bosses.
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, enemyModel, "小怪"));
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetBossList(ruleLo.BossAmount, ruleLo.EnemyLevel, bossModel, "Boss"));
                    eventDistance = bossDis;
                    break;
            }

            eventVo.Distance = eventDistance;
            eventVo.Enemys = enemies;
            eventVo.BoxReward = box;
            
            vo.Events.Add(eventVo);
        }
        
        //完事了把数据组装给战斗数据
        BattleConfigVo battleConfigVo = new BattleConfigVo();
        battleConfigVo.Distance = vo.Distance;
        battleConfigVo.Type = BattleType.Explore;
        battleConfigVo.Fighters = vo.Fighters.ToList();
        battleConfigVo.InBattleFighters = new Dictionary<long, float>();
        battleConfigVo.RallyFighters = new List<long>();
        // The config shares the same Events list object as the ExploreVo, while the fighters are
        // copied into a new list.
        battleConfigVo.Events = vo.Events;
        battleConfigVo.MaxEvent = vo.Events.Count;
        battleConfigVo.MapTileName = vo.MapTileName;
        battleConfigVo.EntryIsoPosition = vo.IsoPosition;
        battleConfigVo.Logs = new List<string>();
        vo.ConfigVo = battleConfigVo;
        return vo;
    }

    /// <summary>
    /// Builds the event order: EventAmount+1 Enemy entries with the last turned into Boss, then up
    /// to BoxAmount distinct random positions among the first EventAmount become Box. Each picked
    /// position is removed from the pool, so none is chosen twice. E.g. EventAmount 3, BoxAmount 1
    /// may give Enemy, Box, Enemy, Boss, and a BoxAmount above EventAmount still fills only
    /// EventAmount boxes.
    /// </summary>
    private List<ExplorePointEventType> GetEventFillList(Map.ExploreRuleLO ruleLo)
    {
        List<ExplorePointEventType> eventList = new List<ExplorePointEventType>();
        for (int i = 0, count = ruleLo.EventAmount + 1; i < count; i++)
        {
            eventList.Add(ExplorePointEventType.Enemy);
        }

        eventList[eventList.Count-1] = ExplorePointEventType.Boss;
        if (ruleLo.BoxAmount > 0)
        {
            int box = ruleLo.BoxAmount;
            List<int> random = new List<int>();
            for (int i = 0; i < ruleLo.EventAmount; i++)
            {
                random.Add(i);
            }

            while (box > 0 && random.Count > 0)
            {
                int randomPos = RandomUtils.GetRandom(0, random.Count-1);
                eventList[random[randomPos]] = ExplorePointEventType.Box;
                random.RemoveAt(randomPos);
                box--;
            }
        }
        return eventList;
    }
    
    /// <summary>
    /// 战斗完成回调
    /// </summary>
    private void BattleCompleteHandler(BattleResultType resultType, object[] args)
    {
        // args[0] is the exploration id given to CreateBattle; it is read back through its string
        // form.
        int id = int.Parse(args[0].ToString());
        switch (resultType)
        {
            case BattleResultType.Victory:
                ExploreComplete(id);
                break;
            // Any non-victory result drops the exploration and relocks the part so it can be
            // explored again; no Complete event is sent.
            case BattleResultType.Defeat:
            case BattleResultType.Draw:
            case BattleResultType.Cancel:
                RemoveExploreVo(id);
                break;
        }
    }

    /// <summary>
    /// 探索完成
    /// </summary>
    public void ExploreComplete(int id)
    {
        // Unknown ids are ignored, so a second completion for the same id does nothing.
        if (m_ModelVo.DataStore.ContainsKey(id))
        {
            ExploreVo vo = m_ModelVo.DataStore[id];
            // 下发探索奖励
            Map.ExploreRuleLO ruleLo = Map.ExploreRuleLO.Get(vo.RuleId);
            // Rewards are only given when the rule still exists and lists a pass reward. When the
            // ad condition is met, they go to BattleResultPanel with the ad factor and id instead
            // of being written straight to the fighters.
            if (null != ruleLo && null != ruleLo.PassReward && ruleLo.PassReward.Count > 0)
            {
                RewardList rewardList = RewardModel.Instance.GetRewardList(ruleLo.PassReward, 1);
                if (Singleton<ExpressionManager>.Instance.CheckCondition(m_AdvertisingRewardCondition))
                {
                    Singleton<UIManager>.Instance.Open(
                        typeof(BattleResultPanel),
                        vo.Fighters, 
                        rewardList, 
                        m_AdvertisingRewardFactor,
                        m_AdvertisingSid);
                }
                else
                {
                    rewardList.WriteIn(vo.Fighters);
                }
            }
            //让地图的地皮可以走了
            MapTile tileData = MapModel.Instance.GetTile(vo.IsoPosition.x, vo.IsoPosition.y);
            if (null != tileData)
            {
                //更新父块的状态
                Vector2Int parentPartAxial = tileData.TileVo.ParentPart;
                MapPartVo parentPartVo = MapModel.Instance.GetMapPart(parentPartAxial.x, parentPartAxial.y);
                parentPartVo.Type = MapPartType.Enabled;
                Singleton<MapManager>.Instance.RefreshPart(parentPartVo);
                MapModel.Instance.DispatchEvent(MapModelEventType.MapPartChange);
            }

            m_ModelVo.DataStore.Remove(id);

            if (m_ExploringTextStore.ContainsKey(id))
            {
                Singleton<PoolManager>.Instance.Recover(m_ExploringTextStore[id]);
                m_ExploringTextStore.Remove(id);
            }
            // Complete is only sent on victory; GuideModel listens for it to recheck the guide.
            DispatchEvent(ExploreModelEventType.Complete);
        }
    }

    /// <summary>
    /// 获取当前探索距离
    /// </summary>
    public float GetCurExploreDistance()
    {
        // Uses the same rule lookup as a new exploration, so the distance shown matches what
        // CreateExploreBattle would set now.
        Map.ExploreRuleLO ruleLo = Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        return ruleLo.Distance;
    }
    
    /// <summary>
    /// 获取当前探索规则
    /// </summary>
    public Map.ExploreRuleLO GetExploreRuleLo()
    {
        return Map.ExploreRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
    }

    public bool HasAnyExploringTask()
    {
        return m_ModelVo.DataStore.Count > 0;
    }

    /// <summary>
    /// Works even when no data exists for the id: the part is still set back to Locked and any
    /// bubble recovered.
    /// </summary>
    public void RemoveExploreVo(int id)
    {
        if (m_ModelVo.DataStore.ContainsKey(id))
        {
            m_ModelVo.DataStore.Remove(id);
        }
        MapPartVo mapPartVo = MapModel.Instance.GetMapPart(id);
        if (null!=mapPartVo)
        {
            mapPartVo.Type = MapPartType.Locked;
            Singleton<MapManager>.Instance.RefreshPart(mapPartVo);
        }
        if (m_ExploringTextStore.ContainsKey(id))
        {
            Singleton<PoolManager>.Instance.Recover(m_ExploringTextStore[id]);
            m_ExploringTextStore.Remove(id);
        }
    }

    /// <summary>
    /// Saves the whole store, battle config included, under the model name.
    /// </summary>
    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// Bubbles are returned to the pool before the base clear, since they are pooled objects and
    /// not part of the saved data.
    /// </summary>
    public override void ClearCacheData()
    {
        if (m_ExploringTextStore.Count > 0)
        {
            foreach (ExploringDesc expoloring in m_ExploringTextStore.Values)
            {
                Singleton<PoolManager>.Instance.Recover(expoloring);
            }
            m_ExploringTextStore.Clear();
        }
        
        base.ClearCacheData();
    }
}
