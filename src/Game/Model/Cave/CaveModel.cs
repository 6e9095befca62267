/*
 * Runs cave expeditions: fighters are sent to a cave building, gold is paid, and a cave record
 * with randomly spaced events is built and handed to BattleManager as a battle. Records live in a
 * persisted dictionary keyed by the cave building's id, so each cave can hold one expedition at a
 * time. InitModelCacheData must run first to load that dictionary and the advertising settings;
 * Init then recreates battles for records restored from the cache. BattleManager reports back
 * through BattleCompleteHandler: victory pays the pass reward and removes the cave building, while
 * give-up, cancel or defeat only drop the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Map;
using UnityEngine;

public class CaveModel : Model<CaveModel, CaveModelEventType>
{
    /// <summary>
    /// Persisted state: DataStore maps a cave building id to its CaveVo, and ExploreCount is raised
    /// once per cleared cave.
    /// </summary>
    private CaveModelVo m_ModelVo;
    public int ExploreCount
    {
        get { return m_ModelVo.ExploreCount; }
    }
    public override string ModelName { get { return "CaveModel"; } }
    /// <summary>
    /// These three values come from game settings in InitModelCacheData and are only used when a
    /// victory opens BattleResultPanel.
    /// </summary>
    private string m_AdvertisingRewardCondition;
    private float m_AdvertisingRewardFactor;
    private string m_AdvertisingSid;
    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<CaveModelVo>(this.ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new CaveModelVo();
        }
        Common.GameSettingLO lo = Common.GameSettingLO.Get("User_CaveAdvertisingRewardUnlock");
        m_AdvertisingRewardCondition = lo.Content;
        Common.GameSettingLO lo2 = Common.GameSettingLO.Get("User_CaveAdvertisingRewardFactor");
        // Invariant culture keeps a value such as "1.5" parsing the same on devices whose locale
        // uses a comma as decimal separator.
        m_AdvertisingRewardFactor = float.Parse(lo2.Content, CultureInfo.InvariantCulture);
        Common.GameSettingLO lo3 = Common.GameSettingLO.Get("Advertising_CaveRewardSID");
        m_AdvertisingSid= lo3.Content;
    }
    public void Init()
    {
        // Restored records get fresh battles with isInit false, so the start log is not written a
        // second time.
        foreach (var pair in m_ModelVo.DataStore)
        {
            CreateBattle(pair.Value,false);
        }
    }

    public CaveVo GetVo(long id)
    {
        if (m_ModelVo.DataStore.ContainsKey(id))
            return m_ModelVo.DataStore[id];
        return null;
    }
    /// <summary>
    /// Checks run in order (map tile unlocked, fighters present, cave not already explored, enough
    /// gold); the first failure shows a popup and nothing is charged or stored.
    /// </summary>
    public void CreateBattle(long caveId, List<long> fighters)
    {
        BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(caveId);
        MapTile tile = Model<MapModel, MapModelEventType>.Instance.GetTile(proxy.IsoPosition.x,proxy.IsoPosition.y);
        if (tile.PartType != MapPartType.Enabled)
        {
            Singleton<PopMgr>.Instance.Show("当前地图块未解锁，不可探索");
            return;
        }
        if (fighters == null || fighters.Count <= 0)
        {
            Singleton<PopMgr>.Instance.Show("没有参战人员，不可探索");
            return;
        }
        if (m_ModelVo.DataStore.ContainsKey(proxy.Id))
        {
            Singleton<PopMgr>.Instance.Show("正在探索该洞穴。");
            return;
        }
        int cost = Singleton<BattleManager>.Instance.GetBattleCost(fighters);
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < cost)
        {
            Singleton<PopMgr>.Instance.Show("金币不足。");
            return;
        }
        // Gold is taken before the record is stored, and the record's id equals the cave building
        // id, which is the key every later lookup uses.
        Model<WalletModel, WalletModelEvent>.Instance.Gold -= cost;
        CaveVo vo = GetNewCaveVo(proxy, fighters);
        m_ModelVo.DataStore.Add(vo.Id, vo);
        CreateBattle(vo, true);
        Singleton<PopMgr>.Instance.Show("已委任"+ColorUtils.SetTextColor("[" + ActorProUtils.GetActorsName(fighters, ",") + "]", QualityUtils.GetColor(QualityType.Green))+"前往洞穴探索。");
    }
    
    private void CreateBattle(CaveVo vo,bool isInit=false)
    {
        // The returned battle index is written into ConfigVo.Index, and vo.Id is passed along so
        // that BattleCompleteHandler receives it back in args[0].
        vo.ConfigVo.Index = Singleton<BattleManager>.Instance.CreateBattle(vo.ConfigVo, BattleCompleteHandler, vo.Id);
        DispatchEvent(CaveModelEventType.Start);
        if (isInit)
        {
            string log = ColorUtils.SetTextColor(ActorProUtils.GetActorsName(vo.Fighters, ","), "#FF9900") + "被委任前往探险。";
            Singleton<BattleManager>.Instance.AddBattleLog(vo.ConfigVo.Index, log);
        }
    }
    
    private CaveVo GetNewCaveVo(BuildProxy proxy, List<long> fighters)
    {
        // The rule row is chosen by how many map parts are enabled, so later caves follow the rule
        // for the current map size.
        CaveRuleLO ruleLo = CaveRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        CaveVo res = new CaveVo();
        res.Id = proxy.Id;
        res.IsoPosition = new Vector2Int(proxy.IsoPosition.x, proxy.IsoPosition.y);
        res.RuleId = ruleLo.id;
        res.Fighters = fighters.ToList();

        res.Distance = ruleLo.Distance;
        res.MapTileName = ruleLo.Map;
        List<float> posList = new List<float>();
        // Splits the distance into EventAmount*3+2 equal steps. Example: EventAmount 2, Distance
        // 80 gives section 8, step 10 and positions 0..60; dropping the first two leaves 20..60,
        // 60 becomes the boss distance, and 20,30,40,50 remain. EventAmount must be at least 1 or
        // the two removals run out of entries.
        int section = ruleLo.EventAmount*3+ 2;
        float step = ruleLo.Distance / section;
        while (posList.Count < section - 1)
        {
            posList.Add(posList.Count * step);
        }
        posList.RemoveAt(0);
        posList.RemoveAt(0);
        float bossDistance = posList[posList.Count - 1];
        posList.RemoveAt(posList.Count - 1);
        // Random positions are dropped until exactly EventAmount remain, so the surviving ones
        // stay in ascending order.
        while (posList.Count > ruleLo.EventAmount)
        {
            int index = RandomUtils.GetRandom(0,posList.Count-1);
            posList.RemoveAt(index);
        }

        res.Events = new List<BattleEventVo>();
        // The fill list has EventAmount entries for boxes or enemies followed by one boss, so
        // posList has exactly one position for each non-boss event.
        List<ExplorePointEventType> evenList = GetEventFillList(ruleLo);
        int amount = evenList.Count;
        for (int i = 0; i < amount; i++)
        {
            ExplorePointEventType type = evenList[i];
            BattleEventVo eventVo = new BattleEventVo();
            List<EnemyVo> enemies = new List<EnemyVo>();
            float enemyDistance = 0;
            int boxReward = -1;
            string boxModel = RandomUtils.GetRandomElm(ruleLo.BoxModel);
            string enemyModel = RandomUtils.GetRandomElm(ruleLo.EnemyModels);
            string bossModel = RandomUtils.GetRandomElm(ruleLo.BossModels);
            switch (type)
            {
                case ExplorePointEventType.Box:
                    boxReward = ruleLo.BoxReward;
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetBoxList(1, boxModel,"宝箱"));
                    // Taking posList[0] each time hands out the remaining positions nearest first;
                    // the same happens for enemy events.
                    enemyDistance = posList[0];
                    posList.RemoveAt(0);
                    break;
                case ExplorePointEventType.Enemy:
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, enemyModel,"小怪"));
                    enemyDistance = posList[0];
                    posList.RemoveAt(0);
                    break;
                case ExplorePointEventType.Boss:
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, enemyModel,"小怪"));
                    enemies.AddRange(Singleton<BattleManager>.Instance.GetBossList(ruleLo.BossAmount, ruleLo.EnemyLevel, bossModel,"Boss"));
                    // The boss event also carries ordinary enemies and always sits at the last
                    // computed position, beyond every other event.
                    enemyDistance = bossDistance;
                    break;
            }
            eventVo.Distance = enemyDistance;
            eventVo.Enemys = enemies;
            eventVo.BoxReward = boxReward;
            res.Events.Add(eventVo);
        }

        BattleConfigVo confVo = new BattleConfigVo();
        confVo.Distance = res.Distance;
        confVo.Type = BattleType.Cave;
        confVo.Fighters = res.Fighters.ToList();
        confVo.InBattleFighters = new Dictionary<long, float>();
        confVo.RallyFighters = new List<long>();
        // The config shares the same Events list instance with the cave record instead of a copy.
        confVo.Events = res.Events;
        confVo.MaxEvent = res.Events.Count;
        confVo.MapTileName = res.MapTileName;
        confVo.EntryIsoPosition = res.IsoPosition;
        confVo.Logs = new List<string>();
        res.ConfigVo = confVo;
        return res;
    }

    private List<ExplorePointEventType> GetEventFillList(CaveRuleLO ruleLo)
    {
        List<ExplorePointEventType> res = new List<ExplorePointEventType>();
        // Builds EventAmount+1 entries, all enemies, then turns the last into the boss.
        for (int i = 0, amount = ruleLo.EventAmount+1; i < amount; i++)
        {
            res.Add(ExplorePointEventType.Enemy);
        }
        res[res.Count - 1] = ExplorePointEventType.Boss;
        if (ruleLo.BoxAmount > 0)
        {
            int boxAmount = ruleLo.BoxAmount;
            List<int> list = new List<int>();
            // Boxes may only replace the first EventAmount slots, so the boss is never replaced;
            // with EventAmount 3 and BoxAmount 5 only 3 boxes are placed.
            for (int i = 0; i < ruleLo.EventAmount; i++)
            {
                list.Add(i);
            }
            while (boxAmount > 0 && list.Count > 0)
            {
                int r = RandomUtils.GetRandom(0,list.Count-1);
                res[list[r]] = ExplorePointEventType.Box;
                list.RemoveAt(r);
                boxAmount--;
            }
        }
        return res;
    }
    
    private void BattleCompleteHandler(BattleResultType resultType, object[] args)
    {
        // args[0] is the cave id given to BattleManager.CreateBattle; it is read back by parsing
        // its string form.
        long id = int.Parse(args[0].ToString());
        switch(resultType)
        {
            case BattleResultType.GiveUp:
            case BattleResultType.Cancel:
            case BattleResultType.Defeat:
                {
                    RemoveCaveVo(id);
                    break;
                }
            case BattleResultType.Victory:
                {
                    ClearCaveComplete(id);
                    break;
                }
        }
    }

    public void ClearCaveComplete(long id)
    {
        if (m_ModelVo.DataStore.ContainsKey(id))
        {
            CaveVo vo = m_ModelVo.DataStore[id];
            var lo = CaveRuleLO.Get(vo.RuleId);
            // Rewards need a rule with a non-empty PassReward, but the count, building removal and
            // record removal below happen either way.
            if (lo != null && lo.PassReward != null && lo.PassReward.Count > 0)
            {
                RewardList list = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(lo.PassReward);
                // When the advertising condition holds, the reward list, factor and ad id go to
                // BattleResultPanel; otherwise the reward is written straight to the fighters.
                if(Singleton<ExpressionManager>.Instance.CheckCondition(m_AdvertisingRewardCondition))
                {
                    Singleton<UIManager>.Instance.Open(typeof(BattleResultPanel), new object[] { vo.Fighters, list,m_AdvertisingRewardFactor,m_AdvertisingSid });
                }
                else
                    list.WriteIn(vo.Fighters);
            }
            // The cleared cave's building is removed from the map, then the record, before
            // listeners get Complete.
            m_ModelVo.ExploreCount++;
            Model<BuildModel, BuildModelEventType>.Instance.RemoveBuild(vo.Id);
            m_ModelVo.DataStore.Remove(id);
            DispatchEvent(CaveModelEventType.Complete);
        }
    }

    public float GetCurCaveDistance()
    {
        // Reports the distance a new expedition would get under the current map size, with the
        // same rule lookup as GetNewCaveVo.
        return CaveRuleLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount).Distance;
    }
    public bool HasCaveTask(long id)
    {
        return m_ModelVo.DataStore.ContainsKey(id);
    }
    public bool HasAnyCaveTask()
    {
        return m_ModelVo.DataStore.Count > 0;
    }
    /// <summary>
    /// Drops the record without touching the cave building, so the cave can be explored again.
    /// </summary>
    public void RemoveCaveVo(long id)
    {
        if (m_ModelVo.DataStore.ContainsKey(id))
        {
            m_ModelVo.DataStore.Remove(id);
        }
    }
    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(this.ModelName, null, this.m_ModelVo);
    }
    public override void ClearCacheData()
    {
        base.ClearCacheData();
    }
}
