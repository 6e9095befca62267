/*
 * Keeps the saved roster of riskers: actor records by id, the resident id list and the current
 * immigrant candidates. These are loaded from the user cache on init, or created with a first
 * batch of candidates. Candidates are generated from config: random abilities, natures drawn at
 * most one per tag, a name taken from a per-sex pool, and a random skin and skin colour; names of
 * discarded candidates go back into the pool. Accepting a candidate registers it, spawns its map
 * actor and gives it a home, while expelling undoes this across buildings, works, battle and map.
 * Skin part prefabs load asynchronously, with callbacks queued per part id and the extracted
 * sprite or mesh cached.
 */
using Actor;
using jsonDataLo;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

public class RiskerModel : Model<RiskerModel, RiskerModelEvent>
{
    /// <summary>
    /// Used both as the user-cache key for load and save and as the key passed to SystemModel.GetId
    /// for new actor ids.
    /// </summary>
    public override string ModelName { get { return "RiskerModel"; } }

    /// <summary>
    /// Saved state: Store maps ids to actor records added through UpdateActorVo, ResidentList holds
    /// resident ids, and ImmigrantList holds candidates not yet accepted; it also holds the refresh
    /// day, the refresh timestamp and the accept count.
    /// </summary>
    private RiskerModelVo m_ModelVo;

    /// <summary>
    /// Names still free to hand out, per sex; GetRandomName removes from it and RecoverRandomName
    /// puts names back.
    /// </summary>
    private Dictionary<SexType, List<string>> m_RandomNameStore = new Dictionary<SexType, List<string>>();

    /// <summary>
    /// Per-stat time factors read from settings, served by GetTimePassAffectPro.
    /// </summary>
    private Dictionary<ActorProType, float> m_BaseProTimePassStore;

    private ActorProFactor m_ProFactor;

    /// <summary>
    /// Nature configs grouped by their Tag, used so each generated actor gets at most one nature
    /// per tag.
    /// </summary>
    private Dictionary<string, List<NatureConfigLO>> m_NatureStore;

    /// <summary>
    /// Order matters: the saved record is loaded before InitRandomNameStore so names already in use
    /// are left out of the pool, and every store is built before a new game generates its first
    /// candidates from them.
    /// </summary>
    public override void InitModelCacheData()
    {
        if (null == m_SkinPartEnums)
        {
            m_SkinPartEnums = new List<SkinPartType>();
            // Builds the enum value list by parsing each name; the null check makes this run only
            // on the first init.
            var names = System.Enum.GetNames(typeof(SkinPartType));
            for (int i = 0; i < names.Length; i++)
            {
                m_SkinPartEnums.Add((SkinPartType)System.Enum.Parse(typeof(SkinPartType), names[i]));
            }
        }

        if(null == m_SkinEnums)
        {
            m_SkinEnums = new List<SkinType>();
            var names = System.Enum.GetNames(typeof(SkinType));
            for(int i = 0; i < names.Length; i++)
            {
                m_SkinEnums.Add((SkinType)System.Enum.Parse(typeof(SkinType), names[i]));
            }
        }

        // Null when nothing is saved under this model name; a fresh record is created after the
        // stores exist.
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<RiskerModelVo>(ModelName, null);      

        InitTimePassAffectPro();
        InitDefaultActorProSetting();
        InitRandomNameStore();
        InitSkinRandomStore();
        InitNatureStore();
        // The listener is removed again in ClearCacheData.
        InitEventListeners();

        if (null == m_ModelVo)
        {            
            m_ModelVo = new RiskerModelVo();
            m_ModelVo.Store = new Dictionary<long, RiskerVo>();
            m_ModelVo.ResidentList = new List<long>();
            // New game: the candidate list starts with Immigrant_FirstAmount generated actors.
            m_ModelVo.ImmigrantList = GetFirstImmigrants();
        }        
    }

    private void InitEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateDayUpdate, DayUpdateHandler);
    }

    private void RemoveEventListeners()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateDayUpdate, DayUpdateHandler);
    }

    private void DayUpdateHandler(IEventListener<UserModelEventType> target, object args = null)
    {
        // The setting is parsed on every call. Example: with a value of 3 and the last refresh on
        // day 5, day 8 refreshes because 8 - 5 = 3.
        var day = int.Parse(Common.GameSettingLO.Get("Immigrant_ImmigrantRefreshDay").Content);
        if (Model<UserModel, UserModelEventType>.Instance.GetTotalDay() - m_ModelVo.ImmigrantRefreshDay >= day)
        {
            RefreshImmigrant();
            Singleton<PopMgr>.Instance.Show("移民局发现新的一批幸存者。");
        }
    }

    /// <summary>
    /// Adds the record to Store and its id to ResidentList if either is missing. It then returns
    /// the map actor already registered for that id, or builds one from the pool and adds it to the
    /// map. ResidentAmountUpdate is sent only when the id was newly added to ResidentList and a new
    /// actor was built.
    /// </summary>
    public RiskerActor UpdateActorVo(RiskerVo vo)
    {
        var isNotInResidentList = false;
        if (!m_ModelVo.Store.ContainsKey(vo.Id))
        {
            m_ModelVo.Store.Add(vo.Id, vo);
        }
        if (!m_ModelVo.ResidentList.Contains(vo.Id))
        {
            m_ModelVo.ResidentList.Add(vo.Id);
            isNotInResidentList = true;
        }

        RiskerActor result = Singleton<MapManager>.Instance.GetActor<RiskerActor>(vo.Id);
        if (null != result)
        {
            return result;
        }

        result = Singleton<PoolManager>.Instance.Impl<RiskerActor>();
        result.Init(vo);
        Singleton<MapManager>.Instance.AddActor(result);
        if (isNotInResidentList)
        {
            DispatchEvent(RiskerModelEvent.ResidentAmountUpdate, null);
        }
        return result;
    }

    /// <summary>
    /// Builds a level 1 candidate with a fresh id. A nonzero GetRandom(0, 1) roll gives Male,
    /// otherwise Female. The name is taken from that sex's pool before the skin is made, so the
    /// skin record can copy both id and name.
    /// </summary>
    public RiskerVo GetNewActorVo()
    {
        var vo = GetDefaultRiskerVo(1);
        vo.Id = GetNewActorId();
        vo.Sex = (SexType)(RandomUtils.GetRandom(0, 1) > 0 ? SexType.Male : SexType.Female);
        vo.IdeaType = IdeaStateType.Idle;
        vo.Level = 1;
        vo.Exp = 0;
        // Removes the name from the pool; returns "NoOne" when the pool for this sex is empty.
        vo.Name = GetRandomName(vo.Sex);

        vo.SkinVo = GetDefaultSkinVo(vo.Sex);
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = vo.Name;
        vo.Logs = new List<string>();
        return vo;
    }

    public long GetNewActorId()
    {
        return Model<SystemModel, BaseModelEvent>.Instance.GetId(this.ModelName);
    }

    public int Amount { get { if (null != m_ModelVo) { return m_ModelVo.Store.Count; } return 0; } }

    public int ResidentAmount { get { if (null != m_ModelVo) { return m_ModelVo.ResidentList.Count; } return 0; } }

    /// <summary>
    /// The limit row is keyed by the number of enabled map parts; with no row the limit is 0.
    /// </summary>
    public int ResidentMax { get { var lo = ResidentLimitConfigLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount); if (null == lo) { return 0; } return lo.Limit; } }

    public RiskerVo GetRiskerVo(long id)
    {
        if (m_ModelVo.Store.ContainsKey(id))
        {
            return m_ModelVo.Store[id];
        }

        return null;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so changes made by the caller change the saved state.
    /// </summary>
    public Dictionary<long, RiskerVo> GetRiskerStore()
    {
        return m_ModelVo.Store;
    }

    public bool HasResident(long id)
    {
        return m_ModelVo.ResidentList.Contains(id);
    }

    public List<long> GetRsidentList()
    {
        return m_ModelVo.ResidentList;
    }

    public List<RiskerVo> GetImmigrantList()
    {
        return m_ModelVo.ImmigrantList;
    }

    /// <summary>
    /// Stores the current timestamp plus Immigrant_ImmigrantRefreshTime, parsed with invariant
    /// culture, in OnceRefreshTime (e.g. 1000 + 600 = 1600). This method does not check that value
    /// before refreshing.
    /// </summary>
    public void OnceRefreshImmigrant()
    {
        var lo = Common.GameSettingLO.Get("Immigrant_ImmigrantRefreshTime");
        m_ModelVo.OnceRefreshTime = Singleton<TimerHeap>.Instance.Timestamp + float.Parse(lo.Content, CultureInfo.InvariantCulture);
        RefreshImmigrant();
        Singleton<PopMgr>.Instance.Show("新一批的幸存者在移民局等待接纳");
    }

    /// <summary>
    /// Every current candidate's name goes back to the pool before the list is cleared, so a new
    /// candidate may draw a discarded name again. The recorded total day is the point
    /// DayUpdateHandler counts from.
    /// </summary>
    public void RefreshImmigrant()
    {        
        if (m_ModelVo.ImmigrantList.Count > 0)
        {
            for (int i = 0; i < m_ModelVo.ImmigrantList.Count; i++)
            {
                var vo = m_ModelVo.ImmigrantList[i];
                RecoverRandomName(vo.Name, vo.Sex);
            }
        }
        m_ModelVo.ImmigrantList.Clear();


        var refreshAmount = int.Parse(Common.GameSettingLO.Get("Immigrant_RefreshAmount").Content);
        {
            for (int i = 0; i < refreshAmount; i++)
            {
                var vo = GetNewActorVo();
                m_ModelVo.ImmigrantList.Add(vo);
            }
        }
        m_ModelVo.ImmigrantRefreshDay = Model<UserModel, UserModelEventType>.Instance.GetTotalDay();        
        DispatchEvent(RiskerModelEvent.ImmigrantsUpdate, null);
    }

    public void AcceptImmigrant(long id)
    {
        // With no limit row the limit is 0, so no one can be accepted.
        var lo = ResidentLimitConfigLO.Get(Singleton<MapManager>.Instance.MapPartEnableAmount);
        var limit = (null != lo) ? lo.Limit : 0;
        if (Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount >= limit)
        {
            Singleton<PopMgr>.Instance.Show("接纳的居民已达上限，探索新区域可提高居民上限。");
            return;
        }

        // An id that is not among the candidates leaves everything unchanged.
        if (m_ModelVo.ImmigrantList.Count > 0)
        {
            RiskerVo targetVo = null;
            for (int i = 0, max = m_ModelVo.ImmigrantList.Count; i < max; i++)
            {
                var vo = m_ModelVo.ImmigrantList[i];
                if (vo.Id == id)
                {
                    targetVo = vo;
                    break;
                }
            }

            if (null != targetVo)
            {
                m_ModelVo.TotalAccept += 1;

                // The chosen candidate is removed before the others' names are recovered, so its
                // name stays taken.
                m_ModelVo.ImmigrantList.Remove(targetVo);

                if (m_ModelVo.ImmigrantList.Count > 0)
                {
                    for (int i = 0; i < m_ModelVo.ImmigrantList.Count; i++)
                    {
                        var vo = m_ModelVo.ImmigrantList[i];
                        RecoverRandomName(vo.Name, vo.Sex);
                    }
                }
                m_ModelVo.ImmigrantList.Clear();

                var recruit = Model<BuildModel, BuildModelEventType>.Instance.GetSingleBuild(BuildType.Recruit);
                // The new resident appears at the Recruit building's tile, converted to world
                // coordinates.
                targetVo.Position = Singleton<MapManager>.Instance.GetWorldPosition(recruit.IsoPosition);
                targetVo.IdleTime = 0;
                // The actor must exist before AllotHome, which takes the actor; then its idea
                // state is reset and it is released to act.
                var actor = UpdateActorVo(targetVo);
                Model<BuildModel, BuildModelEventType>.Instance.AllotHome(actor);
                actor.IdeaStateType = IdeaStateType.Reset;
                actor.FreeActor();
                Singleton<PopMgr>.Instance.Show("接纳居民" + actor.Name + ",居民数量+1");

                var settingLo = Common.GameSettingLO.Get("Immigrant_NoCoolDownAcceptAmount");
                // While fewer accepts than Immigrant_NoCoolDownAcceptAmount have happened, a new
                // batch is made at once. Example: with 3, accepts 1 and 2 refresh, and from the
                // third on the list stays empty until a day-based or manual refresh.
                if (m_ModelVo.TotalAccept < int.Parse(settingLo.Content))
                {
                    RefreshImmigrant();
                }
                else
                {
                    DispatchEvent(RiskerModelEvent.ImmigrantsUpdate, null);
                }                
            }
        }
    }

    /// <summary>
    /// The id leaves ResidentList whenever present, but cleanup and the ResidentAmountUpdate event
    /// happen only if the record is in Store. The actor is locked first, then removed from its
    /// entered building, its assigned works, battle (when BattleIndex &gt; 0) and the map.
    /// </summary>
    public void ExpelResident(long id)
    {
        if (m_ModelVo.ResidentList.Contains(id))
        {
            m_ModelVo.ResidentList.Remove(id);
        }

        if (m_ModelVo.Store.ContainsKey(id))
        {
            var actor = Singleton<MapManager>.Instance.GetActor<ResidentActor>(id);
            actor.LockActor();
            m_ModelVo.Store.Remove(id);

            if (actor.EntryBuildId > 0)
            {
                Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.EntryBuildId).Exit(actor.Id);
            }

            if(actor.AssignWorks.Count > 0)
            {
                for(int i = 0; i < actor.AssignWorks.Count; i++)
                {
                    actor.AssignWorks[i].RemoveBindWorker(actor.Id);
                }
            }

            if(actor.BattleIndex > 0)
            {
                Singleton<BattleManager>.Instance.RemoveActor(id);
            }

            Singleton<MapManager>.Instance.RemoveActor(id, true);

            if (actor.Home > 0)
            {
                var home = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(actor.Home);
                if (home != null)
                {
                    // Clears the home's occupant and asks BuildModel to allot that building again.
                    home.BindWorker = 0;
                    Model<BuildModel, BuildModelEventType>.Instance.AllotHome(home);
                }
            }

            DispatchEvent(RiskerModelEvent.ResidentAmountUpdate, null);
        }
    }    

    /// <summary>
    /// Linear search by id; null when no candidate matches.
    /// </summary>
    public RiskerVo GetImmigrantVo(long id)
    {
        if(m_ModelVo.ImmigrantList.Count > 0)
        {
            for(int i = 0, max = m_ModelVo.ImmigrantList.Count; i < max; i++)
            {
                var vo = m_ModelVo.ImmigrantList[i];
                if(vo.Id == id)
                {
                    return vo;
                }                
            }
        }
        return null;
    }

    /// <summary>
    /// Home -1 marks no home yet. Base stats get rolled abilities; current stats start with none
    /// rolled. The equipment array has 7 slots, and slot 0 gets one of two starting item ids with
    /// amount 1 and durability 1.
    /// </summary>
    private RiskerVo GetDefaultRiskerVo(int level = 1)
    {
        var vo = new RiskerVo();
        vo.Home = -1;
        vo.Type = ActorType.Risker;
        vo.ForceType = ForceType.Friend;
        vo.Gold = 100;
        vo.BaseProVo = GetDefaultProVo(isRandomAbility: true, level: level);
        vo.ProVo = GetDefaultProVo(isRandomAbility: false);

        vo.Equips = new ItemVo[7];
        var equip = new ItemVo();
        equip.Id = (RandomUtils.GetRandom(0, 1) > 0 ? 300101 : 300102);
        equip.Amount = 1;
        equip.Durability = 1;
        vo.Equips[0] = equip;

        vo.Packages = new Dictionary<int, ItemVo>();
        vo.Natures = GetDefaultNatures(m_ProFactor.NatureCount);

        return vo;
    }

    /// <summary>
    /// Reads m_ProFactor, so it only works after InitModelCacheData. For level L the growth loop
    /// runs L - 1 times and adds to the non-Base ability fields. For example, level 3 adds two
    /// growth rolls, and level 1 adds none.
    /// </summary>
    public ActorProVo GetDefaultProVo(bool isRandomAbility = true, int level = 1)
    {
        var vo = new ActorProVo();
       
        vo.Energy = 100;
        vo.Health = 100;
        vo.Satiation = 100;
        vo.Recreation = 100;
        vo.Happiness = 50;
        vo.MoveSpeed = m_ProFactor.MoveSpeed;
        vo.HpMax = 1;
        vo.Hp = vo.HpMax;
        vo.ViewRange = m_ProFactor.ViewRange;
        vo.AtkRange = m_ProFactor.AtkRange;
        vo.AtkSpeed = m_ProFactor.AtkSpeed;

        if (isRandomAbility)
        {

            vo.BaseBattleAbility = RandomUtils.GetRandom(ProFactor.BattleAbilityMin, ProFactor.BattleAbilityMax);
            vo.BaseWorkAbility = RandomUtils.GetRandom(ProFactor.WorkAbilityMin, ProFactor.WorkAbilityMax);
            vo.BaseExploreAbility = RandomUtils.GetRandom(ProFactor.ExploreAbilityMin, ProFactor.ExploreAbilityMax);
            vo.BaseResearchAbility = RandomUtils.GetRandom(ProFactor.ResearchAbilityMin, ProFactor.ResearchAbilityMax);

            for (int i = level - 1; i > 0; i--)
            {
                var factor = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
                vo.BattleAbility += RandomUtils.GetRandom(factor.BattleAbilityGrowMin, factor.BattleAbilityGrowMax);
                vo.WorkAbility += RandomUtils.GetRandom(factor.WorkAbilityGrowMin, factor.WorkAbilityGrowMax);
                vo.ExploreAbility += RandomUtils.GetRandom(factor.ExploreAbilityGrowMin, factor.ExploreAbilityGrowMax);
                vo.ResearchAbility += RandomUtils.GetRandom(factor.ResearchAbilityGrowMin, factor.ResearchAbilityGrowMax);
            }              
        }

        return vo;
    }

    /// <summary>
    /// Each round removes a random tag from a working copy of the tags; if that tag has natures, it
    /// adds one random nature id. It stops at len ids or when no tags are left, so with len 2 and a
    /// single tag the result holds 1 id.
    /// </summary>
    private List<int> GetDefaultNatures(int len)
    {
        var result = new List<int>();
        if(len > 0)
        {
            var tags = m_NatureStore.Keys.ToList<string>();
            while(result.Count < len && tags.Count > 0)
            {
                var index = RandomUtils.GetRandom(0, tags.Count - 1);
                var tag = tags[index];
                tags.RemoveAt(index);

                if(m_NatureStore.ContainsKey(tag) && m_NatureStore[tag].Count > 0)
                {
                    var list = m_NatureStore[tag];
                    var lastIndex = RandomUtils.GetRandom(0, list.Count - 1);
                    var lo = list[lastIndex];
                    result.Add(lo.id);
                }
            }
        }
        return result;
    }

    private List<RiskerVo> GetFirstImmigrants()
    {
        var result = new List<RiskerVo>();
        var firstAmount = int.Parse(Common.GameSettingLO.Get("Immigrant_FirstAmount").Content);
        for (int i = 0; i < firstAmount; i++)
        {
            var vo = GetNewActorVo();
            result.Add(vo);
        }
        return result;
    }

    /// <summary>
    /// Invariant-culture parsing makes a value such as "0.5" read the same under any system locale.
    /// </summary>
    private void InitTimePassAffectPro()
    {
        if (null == m_BaseProTimePassStore)
        {
            m_BaseProTimePassStore = new Dictionary<ActorProType, float>();
            var lo = Common.GameSettingLO.Get("Risker_EnergyTimeFix");
            m_BaseProTimePassStore.Add(ActorProType.Energy, float.Parse(lo.Content, CultureInfo.InvariantCulture));
            lo = Common.GameSettingLO.Get("Risker_HealthTimeFix");
            m_BaseProTimePassStore.Add(ActorProType.Health, float.Parse(lo.Content, CultureInfo.InvariantCulture));
            lo = Common.GameSettingLO.Get("Risker_SatiationTimeFix");
            m_BaseProTimePassStore.Add(ActorProType.Satiation, float.Parse(lo.Content, CultureInfo.InvariantCulture));
            lo = Common.GameSettingLO.Get("Risker_RecreationTimeFix");
            m_BaseProTimePassStore.Add(ActorProType.Recreation, float.Parse(lo.Content, CultureInfo.InvariantCulture));
        }
    }

    private void InitDefaultActorProSetting()
    {
        if (null == m_ProFactor)
        {
            m_ProFactor = new ActorProFactor();
            m_ProFactor.Init();
        }
    }

    /// <summary>
    /// Every nature config is appended to the list for its Tag, creating the list on the tag's
    /// first occurrence.
    /// </summary>
    private void InitNatureStore()
    {
        if(null == m_NatureStore)
        {
            m_NatureStore = new Dictionary<string, List<NatureConfigLO>>();
            var enumerator = NatureConfigLO.Dictionary.GetEnumerator();
            while(enumerator.MoveNext())
            {
                if(!m_NatureStore.ContainsKey(enumerator.Current.Value.Tag))
                {
                    m_NatureStore.Add(enumerator.Current.Value.Tag, new List<NatureConfigLO>());
                }
                m_NatureStore[enumerator.Current.Value.Tag].Add(enumerator.Current.Value);
            }
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Rebuilt on every init. A config name is left out if any stored actor already uses it. Names
    /// are grouped by the config's sex, so a sex with no names has no key and GetRandomName returns
    /// "NoOne".
    /// </summary>
    private void InitRandomNameStore()
    {
        var existNames = new List<string>();
        if(null != m_ModelVo && m_ModelVo.Store.Count > 0)
        {
            var enumerator = m_ModelVo.Store.GetEnumerator();
            while(enumerator.MoveNext())
            {
                existNames.Add(enumerator.Current.Value.Name);
            }
            enumerator.Dispose();
        }

        m_RandomNameStore = new Dictionary<SexType, List<string>>();
        var store = RandomNameLO.Dictionary.GetEnumerator();
        while(store.MoveNext())
        {
            if(!existNames.Contains(store.Current.Value.Name))
            {
                if(!m_RandomNameStore.ContainsKey(store.Current.Value.Sex))
                {
                    m_RandomNameStore.Add(store.Current.Value.Sex, new List<string>());
                }
                m_RandomNameStore[store.Current.Value.Sex].Add(store.Current.Value.Name);
            }
        }
        store.Dispose();
    }

    private string GetRandomName(SexType type)
    {
        if(m_RandomNameStore.ContainsKey(type))
        {
            var store = m_RandomNameStore[type];
            if(null != store && store.Count > 0)
            {
                var index = RandomUtils.GetRandom(0, store.Count - 1);
                var result = store[index];
                store.RemoveAt(index);
                return result;
            }
        }
        return "NoOne";
    }

    /// <summary>
    /// Only adds when the sex already has a pool and the name is not in it, so the pool never holds
    /// the same name twice.
    /// </summary>
    private void RecoverRandomName(string name, SexType type)
    {
        if (m_RandomNameStore.ContainsKey(type))
        {
            var store = m_RandomNameStore[type];
            if (null != store && !store.Contains(name))
            {
                store.Add(name);
            }
        }
    }

    /// <summary>
    /// Reads two integer settings as (min, max); the single-key overload returns the same value for
    /// both.
    /// </summary>
    private Vector2Int GetProRange(string minKey, string maxKey)
    {
        var lo = Common.GameSettingLO.Get(minKey);
        var max = Common.GameSettingLO.Get(maxKey);
        return new Vector2Int(int.Parse(lo.Content), int.Parse(max.Content));
    }

    private Vector2Int GetProRange(string key)
    {
        var value = int.Parse(Common.GameSettingLO.Get(key).Content);
        return new Vector2Int(value, value);
    }

    /// <summary>
    /// Stats without a configured factor return 0.
    /// </summary>
    public float GetTimePassAffectPro(ActorProType type)
    {
        if(m_BaseProTimePassStore.ContainsKey(type))
        {
            return m_BaseProTimePassStore[type];
        }
        return 0;
    }

    /// <summary>
    /// Callbacks waiting for each skin part id; the list is emptied after each completed load
    /// dispatches to it.
    /// </summary>
    private Dictionary<int, List<System.Action<SkinPartConfigLO, SkinCacheVo>>> m_SkinPartLoadingStore = new Dictionary<int, List<System.Action<SkinPartConfigLO, SkinCacheVo>>>();

    /// <summary>
    /// Starts an async prefab load only when this exact callback is not already queued for the
    /// part, so a different callback for the same id starts another load. This method does not
    /// consult the cache.
    /// </summary>
    public void LoadSkinPart(SkinPartConfigLO lo, bool isMesh, System.Action<SkinPartConfigLO, SkinCacheVo> callback)
    {
        if (!m_SkinPartLoadingStore.ContainsKey(lo.id))
        {
            m_SkinPartLoadingStore.Add(lo.id, new List<System.Action<SkinPartConfigLO, SkinCacheVo>>());
        }
        var callbackes = m_SkinPartLoadingStore[lo.id];

        if (!callbackes.Contains(callback))
        {
            callbackes.Add(callback);
            Singleton<GameResMgr>.Instance.GetPrefabAsync(lo.Prefab, PrefabSubFolderName.ActorSkinParts, SkinPartLoadCompleteHandler, new object[] { lo, isMesh });
        }
    }

    /// <summary>
    /// Only removes the callback; a load already started still completes and fills the cache.
    /// </summary>
    public void StopLoadSkinPart(int id, System.Action<SkinPartConfigLO, SkinCacheVo> callback)
    {
        if (m_SkinPartLoadingStore.ContainsKey(id))
        {
            var actions = m_SkinPartLoadingStore[id];
            if(actions.Count > 0 && actions.Contains(callback))
            {
                actions.Remove(callback);
            }
        }
    }

    private Dictionary<int, SkinCacheVo> m_SkinPartSpriteCacheStore = new Dictionary<int, SkinCacheVo>();

    /// <summary>
    /// The first completion for an id instantiates the prefab, inactive, under the cache transform.
    /// From it, it keeps either the sprite mesh and skinned bounds or the sprite. Later completions
    /// reuse that entry. Every callback queued for the id is then called with the cached entry.
    /// </summary>
    private void SkinPartLoadCompleteHandler(object data, object[] args)
    {
        var lo = (SkinPartConfigLO)args[0];
        var isMesh = (bool)args[1];
        if (!m_SkinPartSpriteCacheStore.ContainsKey(lo.id))
        {
            var go = Object.Instantiate((GameObject)data);
            go.SetActive(false);
            go.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
            var vo = new SkinCacheVo();
            if (isMesh)
            {                
                var mesh = go.GetComponent<Anima2D.SpriteMeshInstance>();
                var smr = go.GetComponent<SkinnedMeshRenderer>();
                vo.SpriteMesh = mesh.spriteMesh;
                vo.Bounds = smr.bounds;
            }
            else
            {
                var smr = go.GetComponent<SpriteRenderer>();
                vo.Sprite = smr.sprite;
            }
            m_SkinPartSpriteCacheStore.Add(lo.id, vo);
        }

        if (m_SkinPartLoadingStore.ContainsKey(lo.id))
        {
            var cacheSprite = m_SkinPartSpriteCacheStore[lo.id];
            var callbackes = m_SkinPartLoadingStore[lo.id];
            // max is read once, so the loop covers only the callbacks present when it starts; the
            // Clear afterwards empties the whole list.
            for (int i = 0, max = callbackes.Count; i < max; i++)
            {
                callbackes[i](lo, cacheSprite);
            }
            callbackes.Clear();
        }
    }

    public SkinCacheVo GetCacheSkinPart(int id)
    {
        if (m_SkinPartSpriteCacheStore.ContainsKey(id))
        {
            return m_SkinPartSpriteCacheStore[id];
        }
        return null;
    }

    /// <summary>
    /// 心情气泡图标
    /// </summary>
    public Sprite GetFeelingPopSprite(string name)
    {
        return Singleton<GameResMgr>.Instance.GetSprite(name, TextureSubFolderName.Feelings);
    }

    /// <summary>
    /// For each SkinType, picks a random id from this sex's pool, or 0 when the pool has no ids for
    /// that type. With a 10% chance the special colour is used instead of a common one.
    /// </summary>
    public ResidentSkinVo GetDefaultSkinVo(SexType sex)
    {
        var vo = new ResidentSkinVo();
        vo.PrefabName = "RiskerSkin";

        var randomStore = m_SkinRandomStore[sex];
        for (int i = 0, max = m_SkinEnums.Count; i < max; i++)
        {
            var type = m_SkinEnums[i];
            if(randomStore.ContainsKey(type))
            {
                var ids = randomStore[type];
                if(ids.Count > 0)
                {
                    var index = RandomUtils.GetRandom(0, ids.Count - 1);
                    vo.Skins.Add(type, ids[index]);
                }
                else
                {
                    vo.Skins.Add(type, 0);
                }
            }
            else
            {
                vo.Skins.Add(type, 0);
            }
        }

        if(RandomUtils.GetRandomHit(SkinColorSpecialRate))
        {
            vo.SkinColor = GetSpecialSkinColor();
        }
        else
        {
            vo.SkinColor = GetCommonSkinColor();
        }

        return vo;
    }

    /// <summary>
    /// Three random channels; if even the largest is under 0.275, one random channel is set to
    /// 0.275. For example, (0.1, 0.2, 0.05) has a maximum of 0.2, so one channel becomes 0.275.
    /// </summary>
    private Color GetSpecialSkinColor()
    {
        var values = new List<float>();
        values.Add(RandomUtils.GetRandom(0, 1f));
        values.Add(RandomUtils.GetRandom(0, 1f));
        values.Add(RandomUtils.GetRandom(0, 1f));
        var max = GetMaxFromValues(values);
        if(max < SkinColorMinValue)
        {
            var index = RandomUtils.GetRandom(0, values.Count - 1);
            values[index] = SkinColorMinValue;
        }
        return new Color(values[0], values[1], values[2]);
    }

    /// <summary>
    /// 40% of the time gives a dark tone with fixed ratios: r = 0.6 yields (0.6, 0.54, 0.45).
    /// Otherwise red is 1, green is 0.9–0.957 and blue is 0.627–0.862.
    /// </summary>
    private Color GetCommonSkinColor()
    {
        if(RandomUtils.GetRandomHit(SkinDarkColorRate))
        {
            var r = RandomUtils.GetRandom(SkinColorMinValue, 1f);
            var g = r * 0.9f;
            var b = r * 0.75f;
            return new Color(r, g, b);
        }
        var red = 1f;
        var gre = RandomUtils.GetRandom(0.9f, 0.957f);
        var blu = RandomUtils.GetRandom(0.627f, 0.862f);
        return new Color(red, gre, blu);
    }    

    /// <summary>
    /// Returns 0 for an empty list.
    /// </summary>
    private float GetMaxFromValues(List<float> args)
    {
        if(args.Count > 0)
        {
            var result = args[0];
            for(int i = 1, max = args.Count; i < max; i++)
            {
                result = Mathf.Max(result, args[i]);
            }
            return result;
        }
        return 0;
    }

    public ActorProFactor ProFactor { get { return m_ProFactor; } }

    /// <summary>
    /// For each sex, skin ids grouped by SkinType; filled once by InitSkinRandomStore.
    /// </summary>
    private Dictionary<SexType, Dictionary<SkinType, List<int>>> m_SkinRandomStore;
    private List<SkinType> m_SkinEnums;
    private List<SkinPartType> m_SkinPartEnums;

    private void InitSkinRandomStore()
    {
        if (null == m_SkinRandomStore)
        {
            m_SkinRandomStore = new Dictionary<SexType, Dictionary<SkinType, List<int>>>();
            m_SkinRandomStore.Add(SexType.Male, new Dictionary<SkinType, List<int>>());
            m_SkinRandomStore.Add(SexType.Female, new Dictionary<SkinType, List<int>>());
            var male = m_SkinRandomStore[SexType.Male];
            var female = m_SkinRandomStore[SexType.Female];

            var enumerator = SkinConfigLO.Dictionary.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // A skin config with Sex 0 is added to both the male and female pools; any other
                // sex goes only to its own pool.
                if ((int)enumerator.Current.Value.Sex == 0)
                {
                    AddSkinToRandomStore(male, enumerator.Current.Value);
                    AddSkinToRandomStore(female, enumerator.Current.Value);
                }
                else
                {
                    AddSkinToRandomStore(m_SkinRandomStore[enumerator.Current.Value.Sex], enumerator.Current.Value);
                }
            }
            enumerator.Dispose();
        }        
    }

    private void AddSkinToRandomStore(Dictionary<SkinType, List<int>> store, SkinConfigLO skinLo)
    {
        // Configs without IsExistInStore are never offered for random skins.
        if (!skinLo.IsExistInStore)
        {
            return;
        }

        if (!store.ContainsKey(skinLo.Type))
        {
            store.Add(skinLo.Type, new List<int>());
        }
        store[skinLo.Type].Add(skinLo.id);
    }

    /// <summary>
    /// Lowest channel value allowed for dark common tones, and the floor for the brightest channel
    /// of a special colour.
    /// </summary>
    private const float SkinColorMinValue = 0.275f;

    private const float SkinColorSpecialRate = 0.1f;

    private const float SkinDarkColorRate = 0.4f;

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// Drops the listener, the saved record and the name pool. The factor, time, nature, skin and
    /// enum stores stay and are reused, because their init methods skip when already built.
    /// </summary>
    public override void ClearCacheData()
    {
        RemoveEventListeners();
        m_ModelVo = null;
        m_RandomNameStore.Clear();
        base.ClearCacheData();
    }

    public RiskerModelVo Vo { get { return m_ModelVo; } }

    /// <summary>
    /// The maximum level equals the number of level config rows.
    /// </summary>
    public int ActorMaxLevel { get { return ActorLevelConfigLO.Dictionary.Count; } }  

    public List<SkinPartType> SkinPartEnums { get { return m_SkinPartEnums; } }

    public int RiskerBaseHappiness { get { return m_ProFactor.BaseHappiness; } }
}
