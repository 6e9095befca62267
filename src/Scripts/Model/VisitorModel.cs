/*
 * Keeps the town-exploration and visitor state, loading it from the user cache or seeding one
 * locked town per configured town, and parsing friendship tiers, shopping limit, friendship gain
 * and bus speed from game settings. A commissioned exploration builds a BattleConfigVo and stores
 * it on the TownVo; a non-null ConfigVo marks a town as busy until BattleCompleteHandler either
 * unlocks it or clears the config. An unlocked town lets hotels take it as a job, and a visitor
 * group (a bus plus visitors) can then be created per hotel id. SaveCacheData copies live actor
 * positions back into the groups before writing the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Globalization;
using Common;
using Newtonsoft.Json;
using Visitor;

/// <summary>
/// One friendship tier: the upper bound it covers, its localized description and its visitor cool
/// time.
/// </summary>
public class FriendshipDescVo
{
    public int CompareValue;
    public string Desc;
    public float CoolTime;
}

public class TownVo
{
    /// <summary>
    /// ConfigVo is non-null only while an exploration of this town is running; HasExploreTask and
    /// HasAnyBattleTask test exactly that.
    /// </summary>
    public int Id;
    public bool IsUnlock;
    public int Friendship;
    public List<long> Fighters;
    public BattleConfigVo ConfigVo;
}

/// <summary>
/// Visitors from one town staying at one hotel; Id is the hotel id, so a hotel has at most one
/// group.
/// </summary>
public class VisitorGroupVo
{
    public long Id;
    public int FromTown;
    public bool IsRunning;
    public VisitorBusVo Bus;
    public float LastTime;
    public List<VisitorVo> Visitors = new List<VisitorVo>();
    public List<long> CompleteVisitors = new List<long>();
}

public class VisitorModelVo
{
    public Dictionary<int, TownVo> TownStore = new Dictionary<int, TownVo>();
    public Dictionary<long, VisitorGroupVo> VisitorGroupStore = new Dictionary<long, VisitorGroupVo>();
}

public class VisitorModel : Model<VisitorModel, VisitorModelEventType>
{
    /// <summary>
    /// Cached, serialized state; set to null by ClearCacheData until the next InitModelCacheData.
    /// </summary>
    VisitorModelVo m_ModelVo;
    /// <summary>
    /// Tiers in setting order; the lookup methods take the first tier whose CompareValue is at
    /// least the given value, so the order must be ascending.
    /// </summary>
    List<FriendshipDescVo> m_FriendshipDesc;
    int m_AddFriendshipPerVisit;
    int m_VisitorShoppingLimit;
    float m_VisitorBusMoveSpeed;

    public override string ModelName
    {
        get
        {
            return "VisitorModel";
        }
    }

    /// <summary>
    /// Towns are seeded only when no cache exists; a loaded store is used as it is. The friendship
    /// tiers are parsed only while the list is null, so ClearCacheData does not rebuild them.
    /// </summary>
    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<VisitorModelVo>(ModelName, null);
        if (m_ModelVo == null)
        {
            m_ModelVo = new VisitorModelVo();
            foreach (var i in TownConfigLO.Dictionary)
            {
                var townVo = new TownVo();
                townVo.Id = i.Key;
                townVo.Friendship = 0;
                townVo.IsUnlock = false;
                m_ModelVo.TownStore.Add(townVo.Id, townVo);
            }
        }

        if (m_FriendshipDesc == null)
        {
            m_FriendshipDesc = new List<FriendshipDescVo>();
            var content = GameSettingLO.Get("Visitor_FriendshipLevels").Content;
            var cfgs = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(content);
            for (int i = cfgs.Count, j = 0; j < i; j++)
            {
                var cfg = cfgs[j];
                var vo = new FriendshipDescVo();
                vo.CompareValue = int.Parse(cfg["Value"]);
                vo.Desc = LaMgr.GetLa(cfg["La"]);
                // Invariant culture so that a decimal point parses the same on every locale.
                vo.CoolTime = float.Parse(cfg["Time"], CultureInfo.InvariantCulture);
                m_FriendshipDesc.Add(vo);
            }
        }

        var shoppingLo = GameSettingLO.Get("Visitor_ShoppingCount");
        m_VisitorShoppingLimit = int.Parse(shoppingLo.Content);

        var friendshipLo = GameSettingLO.Get("Visitor_PerVisitAddFriendship");
        m_AddFriendshipPerVisit = int.Parse(friendshipLo.Content);

        var visitorBusMoveSpeedLo = GameSettingLO.Get("Visitor_BusMoveSpeed");
        m_VisitorBusMoveSpeed = float.Parse(visitorBusMoveSpeedLo.Content, CultureInfo.InvariantCulture);

    }

    /// <summary>
    /// Registers a battle again for each town whose exploration was saved in the cache; isInit
    /// false skips the start log.
    /// </summary>
    public void Init()
    {
        foreach (var townVo in m_ModelVo.TownStore)
        {
            if (townVo.Value.ConfigVo != null)
            {
                CreateBattle(townVo.Value, false);
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one town has a running exploration.
    /// </summary>
    public bool HasAnyBattleTask()
    {
        var ret = false;
        foreach (var townVo in m_ModelVo.TownStore)
        {
            if (townVo.Value.ConfigVo != null)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    public TownVo GetTownVo(int id)
    {
        if (m_ModelVo.TownStore.ContainsKey(id))
        {
            return m_ModelVo.TownStore[id];
        }
        return null;
    }

    /// <summary>
    /// Uses the first busy town in dictionary enumeration order.
    /// </summary>
    public IBattleParser GetAnyBattleParser()
    {
        IBattleParser ret = null;
        foreach (var townVo in m_ModelVo.TownStore)
        {
            if (townVo.Value.ConfigVo != null)
            {
                ret = Singleton<BattleManager>.Instance.GetParser(townVo.Value.ConfigVo.Index);
                break;
            }
        }
        return ret;
    }

    public TownVo GetAnyUnlockTownVo()
    {
        TownVo ret = null;
        foreach (var townVo in m_ModelVo.TownStore)
        {
            if (townVo.Value.IsUnlock)
            {
                ret = townVo.Value;
                break;
            }
        }
        return ret;
    }

    public int GetUnlockTownAmount()
    {
        int ret = 0;
        foreach (var townVo in m_ModelVo.TownStore)
        {
            if (townVo.Value.IsUnlock)
            {
                ret += 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Checks run in order, and each shows a popup and returns without changing state; gold is
    /// deducted only after every check has passed, and then the config is stored and the battle
    /// started.
    /// </summary>
    public void CreateBattle(int id, List<long> fighters)
    {
        if (!m_ModelVo.TownStore.ContainsKey(id))
        {
            Singleton<PopMgr>.Instance.Show("城镇不存在，不可探索");
            return;
        }
        if (fighters == null || fighters.Count <= 0)
        {
            Singleton<PopMgr>.Instance.Show("没有参战人员，不可探索");
            return;
        }
        var townVo = m_ModelVo.TownStore[id];
        if (townVo.ConfigVo != null)
        {
            Singleton<PopMgr>.Instance.Show("城镇已经在探索中");
            return;
        }
        var builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(BuildType.Recruit);
        if (builds == null || builds.Count <= 0)
        {
            Singleton<PopMgr>.Instance.Show("找不到出发的参照位置");
            return;
        }
        var buildProxy = builds[0];
        if (!buildProxy.IsValid)
        {
            Singleton<PopMgr>.Instance.Show("移民局不在有效位置上");
            return;
        }
        var lo = TownConfigLO.Get(townVo.Id);
        Vector2Int visitIsoPos = Singleton<MapManager>.Instance.GetValidTownEntryIsoPosition(buildProxy.GetNearExitIsoPosition(buildProxy.Position), lo.Direction);
        // An entry position equal to the building's own position is treated as no usable path.
        if (buildProxy.IsoPosition.Equals(visitIsoPos))
        {
            Singleton<PopMgr>.Instance.Show("找不到有效路径");
            return;
        }
        var costGold = Singleton<BattleManager>.Instance.GetBattleCost(fighters);
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < costGold)
        {
            Singleton<PopMgr>.Instance.Show("金币不足");
            return;
        }
        Model<WalletModel, WalletModelEvent>.Instance.Gold -= costGold;
        townVo.ConfigVo = GetBattleConfigVo(townVo, fighters, visitIsoPos);
        CreateBattle(townVo, true);

        Singleton<PopMgr>.Instance.Show("已委任" + ColorUtils.SetTextColor("[" + ActorProUtils.GetActorsName(fighters, ",") + "]", QualityUtils.GetColor(QualityType.Green)) + "前往清理外交通道。");
    }

    /// <summary>
    /// Starts the battle for a stored config and overwrites ConfigVo.Index with the index the
    /// manager returns, so a reloaded config gets a new index. The town id passed here comes back
    /// as args[0] in BattleCompleteHandler.
    /// </summary>
    void CreateBattle(TownVo vo, bool isInit = false)
    {
        if (vo.ConfigVo == null)
        {
            return;
        }
        vo.ConfigVo.Index = Singleton<BattleManager>.Instance.CreateBattle(vo.ConfigVo, BattleCompleteHandler, vo.Id);
        DispatchEvent(VisitorModelEventType.ExploreStart, vo.Id);
        if (isInit)
        {
            var log = ColorUtils.SetTextColor(ActorProUtils.GetActorsName(vo.ConfigVo.Fighters, ","), "#FF9900") + "被委任前往探险。";
            Singleton<BattleManager>.Instance.AddBattleLog(vo.ConfigVo.Index, log);
        }
    }

    /// <summary>
    /// Builds the event list for one trip: E = EventAmount non-boss events at evenly spaced
    /// distances plus one boss at the farthest slot. Example with E = 2 and Distance 80: sum 8, avg
    /// 10, list 0..60 in steps of 10; dropping the first two gives 20..60, boss takes 60, leaving
    /// 20,30,40,50, and two of those are removed at random.
    /// </summary>
    BattleConfigVo GetBattleConfigVo(TownVo vo, List<long> fighters, Vector2Int entryIsoPosition)
    {
        // Stores a copy, so later changes to the caller's list do not affect the town.
        vo.Fighters = fighters.ToList();

        var ruleLo = TownConfigLO.Get(vo.Id);
        var ret = new BattleConfigVo();

        var list = new List<float>();

        var sum = ruleLo.EventAmount * 3 + 2;
        var avg = ruleLo.Distance / sum;
        // Fills sum - 1 slots, avg * 0 through avg * (sum - 2).
        while (list.Count < sum - 1)
        {
            list.Add(avg * list.Count);
        }
        list.RemoveAt(0);
        list.RemoveAt(0);
        var bossTime = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);//抹掉boss占位
        // Removal keeps the remaining distances ascending, so events are met in list order.
        while (list.Count > ruleLo.EventAmount)//移除多余位置
        {
            var index = RandomUtils.GetRandom(0, list.Count - 1);
            list.RemoveAt(index);
        }

        ret.Events = new List<BattleEventVo>();
        var eventList = GetEventFillList(ruleLo);
        int eventAmount = eventList.Count;
        // eventList holds E + 1 entries with exactly one Boss; each Box or Enemy takes the front
        // distance, so the E remaining slots are used up exactly.
        for (int i = 0; i < eventAmount; i++)
        {
            var type = eventList[i];
            var tempVo = new BattleEventVo();

            var enemys = new List<EnemyVo>();
            var time = 0f;
            var reward = -1;

            var randBoxModel = RandomUtils.GetRandomElm(ruleLo.BoxModel);
            var randEnemyModel = RandomUtils.GetRandomElm(ruleLo.EnemyModels);
            var randBossModel = RandomUtils.GetRandomElm(ruleLo.BossModels);

            switch (type)
            {
                case ExplorePointEventType.Box:
                    reward = ruleLo.BoxReward;
                    enemys.AddRange(Singleton<BattleManager>.Instance.GetBoxList(1, randBoxModel, "宝箱"));
                    time = list[0];
                    list.RemoveAt(0);
                    break;
                case ExplorePointEventType.Enemy:
                    enemys.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, randEnemyModel, "小怪"));
                    time = list[0];
                    list.RemoveAt(0);
                    break;
                case ExplorePointEventType.Boss:
                    // A boss event also contains regular enemies alongside the bosses.
                    enemys.AddRange(Singleton<BattleManager>.Instance.GetEnemyList(ruleLo.EnemyAmount, ruleLo.EnemyLevel, randEnemyModel, "小怪"));
                    enemys.AddRange(Singleton<BattleManager>.Instance.GetBossList(ruleLo.BossAmount, ruleLo.EnemyLevel, randBossModel, "Boss"));
                    time = bossTime;
                    break;
            }
            tempVo.Distance = time;
            tempVo.Enemys = enemys;
            tempVo.BoxReward = reward;

            ret.Events.Add(tempVo);
        }
        ret.Distance = ruleLo.Distance;
        ret.Type = BattleType.ToTown;
        ret.Fighters = fighters.ToList();
        ret.InBattleFighters = new Dictionary<long, float>();
        ret.RallyFighters = new List<long>();
        ret.MaxEvent = ret.Events.Count;
        ret.MapTileName = ruleLo.Map;
        ret.EntryIsoPosition = entryIsoPosition;
        ret.Logs = new List<string>();
        return ret;
    }

    /// <summary>
    /// Returns E + 1 event types: E Enemy entries and a final Boss, after which up to BoxAmount of
    /// the first E entries are turned into Box at random, never the Boss. Example: E = 3, BoxAmount
    /// 5 gives three Box and one Boss, because the loop stops when no index is left.
    /// </summary>
    List<ExplorePointEventType> GetEventFillList(TownConfigLO ruleLo)
    {
        var list = new List<ExplorePointEventType>();
        for (int c = ruleLo.EventAmount + 1, i = 0; i < c; i++)//作为防守方的boss
        {
            list.Add(ExplorePointEventType.Enemy);
        }
        list[list.Count - 1] = ExplorePointEventType.Boss;
        if (ruleLo.BoxAmount > 0)
        {
            var boxAmount = ruleLo.BoxAmount;
            var removeList = new List<int>();
            for (int i = 0; i < ruleLo.EventAmount; i++)
            {
                removeList.Add(i);
            }
            while (boxAmount > 0 && removeList.Count > 0)
            {
                var index = RandomUtils.GetRandom(0, removeList.Count - 1);
                list[removeList[index]] = ExplorePointEventType.Box;
                removeList.RemoveAt(index);
                boxAmount--;
            }
        }
        return list;
    }

    /// <summary>
    /// args[0] is the town id given to CreateBattle. Victory unlocks the town; the three failure
    /// results only clear the config. ExploreComplete is dispatched for every result, including any
    /// type that is not listed.
    /// </summary>
    void BattleCompleteHandler(BattleResultType resultType, object[] args)
    {
        var id = int.Parse(args[0].ToString());
        switch (resultType)
        {
            case BattleResultType.Victory:
                ExploreComplete(id);
                break;
            case BattleResultType.TimeOver:
            case BattleResultType.Defeat:
            case BattleResultType.Cancel:
                RemoveBattleConfig(id);
                break;
        }
        DispatchEvent(VisitorModelEventType.ExploreComplete, id);
    }

    /// <summary>
    /// Gives the pass reward to the trip's fighters, then resets the town to unlocked with
    /// friendship 0 and no running exploration. Every hotel whose JobTask is zero or less is
    /// pointed at this town.
    /// </summary>
    public void ExploreComplete(int id)
    {
        if (m_ModelVo.TownStore.ContainsKey(id))
        {
            var vo = m_ModelVo.TownStore[id];
            var lo = TownConfigLO.Get(vo.Id);

            if (lo != null && lo.PassReward != null && lo.PassReward.Count > 0)
            {
                var list = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(lo.PassReward, 1f);
                // Must run before ConfigVo is set to null, because it reads the fighters from the
                // config.
                list.WriteIn(vo.ConfigVo.Fighters, 1f, false, true);
            }

            vo.ConfigVo = null;
            vo.Fighters = null;
            vo.IsUnlock = true;
            vo.Friendship = 0;
            var hotels = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(BuildType.Hotel);
            if (hotels != null && hotels.Count > 0)
            {
                for (int i = 0; i < hotels.Count; i++)
                {
                    var hotel = hotels[i];
                    if (hotel.Vo.JobTask <= 0)
                    {
                        hotel.SetJobTask(id);
                    }
                }
            }
        }
    }

    public bool HasExploreTask(int id)
    {
        return m_ModelVo.TownStore.ContainsKey(id) && m_ModelVo.TownStore[id].ConfigVo != null;
    }

    public bool IsUnlock(int id)
    {
        return m_ModelVo.TownStore.ContainsKey(id) && m_ModelVo.TownStore[id].IsUnlock;
    }

    public void RemoveBattleConfig(int id)
    {
        if (m_ModelVo.TownStore.ContainsKey(id))
        {
            m_ModelVo.TownStore[id].ConfigVo = null;
        }
    }

    /// <summary>
    /// Example with tiers 10, 50, 100: a value of 30 gives the second tier's description, and a
    /// value of 150 falls through to the last tier.
    /// </summary>
    public string GetFriendshipDesc(int value)
    {
        if (m_FriendshipDesc.Count > 0)
        {
            for (int i = 0; i < m_FriendshipDesc.Count; i++)
            {
                var vo = m_FriendshipDesc[i];
                if (value <= vo.CompareValue)
                {
                    return vo.Desc;
                }
            }
        }
        return m_FriendshipDesc[m_FriendshipDesc.Count - 1].Desc;
    }

    /// <summary>
    /// Returns the upper bound of the tier that holds the value, or the last bound when the value
    /// is above all tiers.
    /// </summary>
    public int GetFriendshipTotal(int value)
    {
        if (m_FriendshipDesc.Count > 0)
        {
            for (int i = 0; i < m_FriendshipDesc.Count; i++)
            {
                var vo = m_FriendshipDesc[i];
                if (value <= vo.CompareValue)
                {
                    return vo.CompareValue;
                }
            }
        }
        return m_FriendshipDesc[m_FriendshipDesc.Count - 1].CompareValue;
    }

    /// <summary>
    /// The tier index is used as the quality level for the color.
    /// </summary>
    public Color GetFriendshipQualityColor(int value)
    {
        if (m_FriendshipDesc.Count > 0)
        {
            for (int i = 0; i < m_FriendshipDesc.Count; i++)
            {
                var vo = m_FriendshipDesc[i];
                if (value <= vo.CompareValue)
                {
                    return QualityUtils.GetColor(i);
                }
            }
        }
        return QualityUtils.GetColor(m_FriendshipDesc.Count - 1);
    }

    public bool HasVisitorGroup(long id)
    {
        return m_ModelVo.VisitorGroupStore.ContainsKey(id);
    }

    public VisitorGroupVo GetVisitorGroupVo(long id)
    {
        if (m_ModelVo.VisitorGroupStore.ContainsKey(id))
        {
            var vo = m_ModelVo.VisitorGroupStore[id];
            return vo;
        }
        return null;
    }

    /// <summary>
    /// If the hotel already has a group, that group is returned unchanged and no event is sent.
    /// Otherwise the visitor count is the base setting plus the player buff; a total of zero or
    /// less creates a bus with no visitors.
    /// </summary>
    public VisitorGroupVo CreateVisitorGroupVo(long hotelId, int townId)
    {
        if (m_ModelVo.VisitorGroupStore.ContainsKey(hotelId))
        {
            return m_ModelVo.VisitorGroupStore[hotelId];
        }
        var townLo = TownConfigLO.Get(townId);
        var vo = new VisitorGroupVo();
        vo.Id = hotelId;
        vo.FromTown = townLo.id;
        var busVo = GetBusVo(townLo.Level, "VisitorBusSkin", "Bus");
        busVo.FormTown = townLo.id;
        busVo.Hotel = hotelId;
        vo.Bus = busVo;
        var amount = int.Parse(GameSettingLO.Get("Visitor_BusCarryActor").Content) + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixValue(PlayerBuffType.VisitorAmount);
        for (int i = amount; i > 0; i--)
        {
            var v = GetNewVisitorVo(townLo.Level);
            v.FromTown = townLo.id;
            v.Hotel = hotelId;
            v.Home = hotelId;
            vo.Visitors.Add(v);
            // The bus's entry list holds the visitor ids in the same order as Visitors.
            busVo.EntryActors.Add(v.Id);
        }
        
        m_ModelVo.VisitorGroupStore.Add(vo.Id, vo);

        DispatchEvent(VisitorModelEventType.AddVisitorGroup, null);

        return vo;
    }

    /// <summary>
    /// Builds a level-scaled visitor with a new actor id and a default skin for a random sex; the
    /// skin's id and name are kept equal to the visitor's.
    /// </summary>
    public VisitorVo GetNewVisitorVo(int level = 1)
    {
        var vo = GetDefaultVisitorVo(level);
        vo.Id = Model<RiskerModel, RiskerModelEvent>.Instance.GetNewActorId();
        vo.Sex = (RandomUtils.GetRandom(0, 1) > 0 ? SexType.Male : SexType.Female);
        vo.IdeaType = IdeaStateType.Visitor;
        vo.Level = level;
        vo.Exp = 0;
        vo.Name = "Visitor";
        vo.SkinVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetDefaultSkinVo(vo.Sex);
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = vo.Name;
        vo.Logs = new List<string>();
        return vo;
    }

    /// <summary>
    /// BaseProVo scales with level, while ProVo starts at level 1. Seven equipment slots are made,
    /// and only slot 0 is filled, with one of two item ids chosen at random.
    /// </summary>
    VisitorVo GetDefaultVisitorVo(int level = 1)
    {
        var vo = new VisitorVo()
        {
            Home = -1,
            Type = ActorType.Visitor,
            ForceType = ForceType.Friend,
            BaseProVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetDefaultProVo(true, level),
            ProVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetDefaultProVo(false, 1),
            Equips = new ItemVo[7],
        };
        vo.Equips[0] = new ItemVo()
        {
            Id = RandomUtils.GetRandom(0, 1) > 0 ? 300101 : 300102,
            Amount = 1,
            Durability = 1,
        };

        vo.Packages = new Dictionary<int, ItemVo>();
        return vo;
    }

    public VisitorActor CreateVisitor(VisitorVo vo)
    {
        // Takes the actor from the pool and must call Init before adding it to the map.
        var actor = Singleton<PoolManager>.Instance.Impl<VisitorActor>();
        actor.Init(vo);
        Singleton<MapManager>.Instance.AddActor(actor);
        return actor;
    }

    /// <summary>
    /// The bus uses enemy battle stats for its level, but its move speed is replaced by the
    /// configured bus speed.
    /// </summary>
    VisitorBusVo GetBusVo(int level, string skin, string name)
    {
        var vo = new VisitorBusVo();
        vo.Name = name;
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<RiskerModel, RiskerModelEvent>.Instance.ModelName);
        vo.SkinVo = new SkinVo();
        vo.SkinVo.PrefabName = skin;
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = name;
        vo.Type = ActorType.VisitorBus;
        vo.ForceType = ForceType.Friend;
        vo.IdeaType = IdeaStateType.VisitorBus;
        vo.Level = level;
        vo.GrowProVo = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyGrowBattleProVo();
        vo.ProVo = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyBaseBattleProVo(vo.GrowProVo, level);
        vo.ProVo.MoveSpeed = m_VisitorBusMoveSpeed;
        return vo;
    }

    /// <summary>
    /// Removes the bus and every visitor actor from the map. A visitor inside a building is first
    /// taken out of it. The group is dropped from the store before VisitComplete and
    /// RemoveVisitorGroup are sent with the removed group.
    /// </summary>
    public void RemoveVisitorGroup(long id, bool isDestroy = true)
    {
        if (m_ModelVo != null && m_ModelVo.VisitorGroupStore.ContainsKey(id))
        {
            var vo = m_ModelVo.VisitorGroupStore[id];
            Singleton<MapManager>.Instance.RemoveActor(vo.Bus.Id, isDestroy);
            if (vo.Visitors != null && vo.Visitors.Count > 0)
            {
                for (int i = vo.Visitors.Count, j = 0; j < i; j++)
                {
                    var visitor = vo.Visitors[j];
                    if (visitor.EntryBuildId > 0)
                    {
                        var build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(visitor.EntryBuildId);
                        if(build != null)
                        {
                            build.Exit(visitor.Id);
                        }
                    }
                    Singleton<MapManager>.Instance.RemoveActor(visitor.Id, isDestroy);
                }
            }
            m_ModelVo.VisitorGroupStore.Remove(id);
            
            DispatchEvent(VisitorModelEventType.VisitComplete, vo);
            DispatchEvent(VisitorModelEventType.RemoveVisitorGroup, vo);
        }
    }

    public void AddFriendship(int id, int value)
    {
        if (m_ModelVo.TownStore.ContainsKey(id))
        {
            m_ModelVo.TownStore[id].Friendship += value;
            DispatchEvent(VisitorModelEventType.FriendShipUpdate, id);
        }
    }

    /// <summary>
    /// True once the count reaches the configured limit.
    /// </summary>
    public bool IsShoppingEnough(int curCount)
    {
        return curCount >= m_VisitorShoppingLimit;
    }

    public int VisitorShoppingLimit
    {
        get
        {
            return m_VisitorShoppingLimit;
        }
    }

    public int AddFriendshipPerVisit
    {
        get
        {
            return m_AddFriendshipPerVisit;
        }
    }

    /// <summary>
    /// Unlike the other tier lookups, this returns 0 when the friendship is above every tier or
    /// when no tiers exist.
    /// </summary>
    public float GetVisitorCoolTime(int friendship)
    {
        if (m_FriendshipDesc.Count > 0)
        {
            for (int i = 0; i < m_FriendshipDesc.Count; i++)
            {
                var vo = m_FriendshipDesc[i];
                if (friendship <= vo.CompareValue)
                {
                    return vo.CoolTime;
                }
            }
        }
        return 0f;
    }

    /// <summary>
    /// Sums the visitors of all groups; these are counts from the saved data, not live actors.
    /// </summary>
    public int GetVisitorAmount()
    {
        if (m_ModelVo.VisitorGroupStore.Count > 0)
        {
            int ret = 0;
            foreach (var group in m_ModelVo.VisitorGroupStore)
            {
                ret += group.Value.Visitors.Count;
            }
            return ret;
        }
        return 0;
    }

    /// <summary>
    /// Writes the current map positions of buses and visitors into the saved groups so that a
    /// reload restores them. Visitors with no live actor keep their last stored position.
    /// </summary>
    public override void SaveCacheData()
    {
        if (m_ModelVo.VisitorGroupStore.Count > 0)
        {
            foreach (var vo in m_ModelVo.VisitorGroupStore)
            {
                var busActor = Singleton<MapManager>.Instance.GetActor<VisitorBusActor>(vo.Value.Bus.Id);
                vo.Value.Bus.Position = busActor.Position;
                if (vo.Value.Visitors.Count > 0)
                {
                    for (int i = 0; i < vo.Value.Visitors.Count; i++)
                    {
                        var actor = Singleton<MapManager>.Instance.GetActor<VisitorActor>(vo.Value.Visitors[i].Id);
                        if (actor != null)
                        {
                            vo.Value.Visitors[i].Position = actor.Position;
                        }
                    }
                }
            }
        }
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        m_ModelVo = null;
        base.ClearCacheData();
    }
}
