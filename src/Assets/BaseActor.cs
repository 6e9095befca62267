/*
 * Holds the shared state and behaviour of a pooled map actor: its display root, skin, HP bar, chat
 * bubble, view and attack ranges, AI handler, package, equipment, natures, buffs, battle relations
 * and reward pops. Init binds an ActorVo and builds or reuses these parts, then fills the nature,
 * package, equipment and buff caches from the vo. Later changes write back into the same vo
 * (packages, equips, buffs, stats) and announce themselves through DispatchEvent with an
 * ActorProType key. Equipment and buff changes call RefreshFinalPro, which each subclass supplies
 * along with the skin, dead-state and buff-enable hooks. Recover returns the pooled parts and
 * drops the vo, so Init must run again before the actor is used.
 */
using System.Collections.Generic;
using Actor;
using UnityEngine;
public abstract class BaseActor : EventListener<ActorProType>, IActor
{
    #region  Field

    // 物理属性
    protected Transform m_Root;
    protected ActorVo m_Vo;
    // 皮肤
    protected IActorSkin m_Skin;
    // 血条
    protected ActorHpParser m_HpParser;
    //碰撞体
    protected ActorColliderHandler m_ColliderHandler;
    // 范围
    protected List<RangeHandler> m_RangeHanders = new ();
    /// <summary>
    /// Both range handlers are created once, parented under m_Root, and kept through Recover, so
    /// later Init calls on a pooled actor reuse them.
    /// </summary>
    protected RangeHandler m_ViewRangeHandler;
    protected RangeHandler m_AttackRangeHandler;
    /// <summary>
    /// Set by RangeEnabled; both range handlers follow it on each set.
    /// </summary>
    protected bool m_RangeEnabled = true;
    // 可见性
    protected int m_Layer = 10;
    protected bool m_Visible = true;

    // 状态
    protected float m_SpeedRate = 1;
    // Ai
    protected IdeaHandler m_IdeaHandler;
    protected ActorChatPop m_ChatPop;
    // 战斗关系
    protected List<long> m_BattleRelations = new ();
    /// <summary>
    /// Ids in m_BattleRelations are also filed into one of these two lists by comparing forces when
    /// added.
    /// </summary>
    protected List<long> m_BattleEnemyRelations = new ();
    protected List<long> m_BattleFriendRelations = new ();
    // 打包囊
    protected Dictionary<int, ItemVoData> m_Packages = new();
    /// <summary>
    /// Kept between 0 and 1 by the WorkProgress setter.
    /// </summary>
    private float m_WorkProgress;
    protected ParabolaAnimation m_ParabolaAmt;
    // 装备背包，固定长度
    protected ItemVoData[] m_Equips;
    // 装备属性缓存
    protected Dictionary<ActorProType, int> m_EquipFixProStore = new();
    // 性格属性缓存
    protected Dictionary<ActorProType, float> m_NatureFixProStore = new();
    // 性格奖励缓存
    protected Dictionary<RewardType, float> m_NatureFixRewardStore = new();
    // 奖励浮动消息临时缓存
    protected Dictionary<RewardType, RewardPopArgs> m_RewardLogs = new();
    // buff 相关
    protected BuffHandler m_BuffHandler;
    // Buff 数据缓存
    protected Dictionary<long, BuffParser> m_BuffStore = new();

    /// <summary>
    /// Base id to the instance ids that currently carry it; the list length is the stack count
    /// returned by GetBuffOverly.
    /// </summary>
    protected Dictionary<int, List<long>> m_BuffBaseIdStore = new();
    // Buff Tag 存储，方便查询
    protected Dictionary<string, List<long>> m_BuffTagStore = new();
    /// <summary>
    /// Running totals of the flat (ProFix) and rate (ProFixRate) values of all live buffs, added in
    /// AddProFix and subtracted in RemoveProFix.
    /// </summary>
    protected Dictionary<ActorProType, int> m_BuffFixProStore = new();
    protected Dictionary<ActorProType, float> m_BuffFixProRateStore = new();
    #endregion


    #region  Property
    /// <summary>
    /// Both read through m_Vo and m_Root, so they are only usable between Init and Recover.
    /// </summary>
    public long Id { get { return m_Vo.Id; } }
    public GameObject DisplyObject { get { return m_Root.gameObject; } }
    #endregion

    #region  FrameWork

    /// <summary>
    /// Builds the actor around vo. m_Root, the range handlers and the chat pop are only created
    /// when missing, so a recovered actor reuses them; the HP parser, skin and buff handler come
    /// from the pool each time.
    /// </summary>
    public virtual void Init(ActorVo vo)
    {
        m_Vo = vo;

        if (m_Root == null)
        {
            m_Root = new GameObject().transform;
        }
        // The skin must be set before the Visible, Scale and Direction self-assignments below,
        // because those setters push the stored values into m_Skin.
        m_Skin = GetActorSkin();
        // On the first Init the range handlers do not exist yet, so this only reaches the skin,
        // chat pop and HP bar that are present.
        Visible = Visible; // 确保显示状态
        Scale = Scale; // 刷新缩放
        Direction = Direction; // 刷新朝向
        // The 0.2f passed here is the collider argument used for every actor.
        m_ColliderHandler = MapUtils.AddActorCollder(m_Root.gameObject, m_Vo.Id, TagType.MapActor, 0.2f);
        m_ColliderHandler.Enabled = true;
        if (m_ViewRangeHandler == null)
        {
            var go = new GameObject();
            go.name = "ViewRange";
            m_ViewRangeHandler = go.AddComponent<RangeHandler>();
            go.transform.SetParent(m_Root);
            go.transform.localPosition = Vector3.zero;
            m_RangeHanders.Add(m_ViewRangeHandler);
        }
        if (m_AttackRangeHandler == null)
        {
            var go = new GameObject();
            go.name = "AttackRange";
            m_AttackRangeHandler = go.AddComponent<RangeHandler>();
            go.transform.SetParent(m_Root);
            go.transform.localPosition = Vector3.zero;
            m_RangeHanders.Add(m_AttackRangeHandler);
        }
        if (m_HpParser == null)
        {
            m_HpParser = Singleton<PoolManager>.Instance.Impl<ActorHpParser>();
        }
        // Every actor starts with a hidden HP bar; ActionState switches it to AlwaysShow while
        // fighting.
        HpParser.Type = HpBarType.AlwaysHide;

        if (m_ChatPop == null)
        {
            m_ChatPop = Singleton<PoolManager>.Instance.Impl<ActorChatPop>();
            m_ChatPop.Init(m_Root);
        }
        // Subclasses decide through BuffEnabled whether a BuffHandler is kept; buff data below is
        // loaded either way.
        if (BuffEnabled())
        {
            if (m_BuffHandler == null)
            {
                m_BuffHandler = Singleton<PoolManager>.Instance.Impl<BuffHandler>();
            }
            m_BuffHandler.Init(this);
        }
        // 性格奖励
        InitNatureFixProStore();
        // 初始化背包
        InitPackages();
        // 初始化装备
        InitEquips();
        // 初始化装备属性缓存
        UpdateEquipFixProStore();
        // 初始化 buff
        InitBuffs();
    }
    /// <summary>
    /// Copies each vo package entry into a fresh ItemVoData wrapping the same ItemVo, keyed by the
    /// vo's key; an empty vo package leaves m_Packages empty.
    /// </summary>
    protected virtual void InitPackages()
    {
        m_Packages.Clear();
        if (m_Vo.Packages.Count <= 0)
        {
            return;
        }
        m_Packages.Clear();
        foreach (var item in m_Vo.Packages)
        {
            ItemVoData voData = new ()
            {
                Vo = item.Value
            };
            m_Packages.Add(item.Key, voData);
        }
    }
    /// <summary>
    /// Returns null when the id is not in the package.
    /// </summary>
    public ItemVoData GetItemFromPackage(int id)
    {
        if (m_Packages.ContainsKey(id))
        {
            return m_Packages[id];
        }
        return null;
    }
    public int PackageItemAmount
    {
        get { return m_Packages.Count; }
    }
    /// <summary>
    /// False when the item is absent or its amount is below the requested one; e.g. holding 3 and
    /// asking for 5 returns false.
    /// </summary>
    public bool HasItem(int id, int amount)
    {
        if (m_Packages.ContainsKey(id) && m_Packages[id].Vo.Amount >= amount)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Merges by item id: an existing entry gains the incoming amount, otherwise a Clone of the
    /// incoming Vo is stored, so later changes to the caller's ItemVo do not reach the package
    /// entry.
    /// </summary>
    public void AddItemToPackage(ItemVoData voData)
    {
        if (m_Packages.ContainsKey(voData.Id))
        {
            m_Packages[voData.Id].Vo.Amount += voData.Vo.Amount;
        }
        else
        {
            var vo = voData.Vo.Clone<ItemVo>();
            ItemVoData data = new ()
            {
                Vo = vo
            };
            m_Packages.Add(data.Id, data);
        }
        // Carrying anything slows the actor: with SpeedRate 0.6 a ProVo.MoveSpeed of 5 gives
        // MoveSpeed 3.
        if (m_Packages.Count > 0)
        {
            SpeedRate = 0.6f;
        }
        // The vo copy is rebuilt before the event so listeners see matching data.
        UpdatePackagesCache();
        DispatchEvent(ActorProType.PackageAmount);
    }
    /// <summary>
    /// Unknown ids do nothing and fire no event. Amounts can go below zero before removal: holding
    /// 3 and removing 5 gives -2, so the entry is dropped.
    /// </summary>
    public void RemoveItemFromPackage(int id, int amount)
    {
        if (m_Packages.ContainsKey(id))
        {
            var item = m_Packages[id];
            item.Vo.Amount -= amount;
            if (item.Vo.Amount <= 0)
            {
                m_Packages.Remove(id);
            }
            // Emptying the package restores normal movement speed.
            if (m_Packages.Count <= 0)
            {
                SpeedRate = 1f;
            }
            UpdatePackagesCache();
            DispatchEvent(ActorProType.PackageAmount);
        }
    }
    /// <summary>
    /// Returns the live dictionary, not a copy; changes made through it skip the vo cache and the
    /// PackageAmount event.
    /// </summary>
    public Dictionary<int, ItemVoData> GetPackages()
    {
        return m_Packages;
    }
    /// <summary>
    /// Only dispatches when something was actually cleared, but always ensures SpeedRate is back to
    /// 1.
    /// </summary>
    public void ClearPackage()
    {
        if (m_Packages.Count > 0)
        {
            m_Packages.Clear();
            UpdatePackagesCache();
            DispatchEvent(ActorProType.PackageAmount);
        }
        if (m_Packages.Count <= 0)
        {
            SpeedRate = 1f;
        }
    }
    /// <summary>
    /// Rebuilds m_Vo.Packages from m_Packages, storing the same ItemVo objects, so the vo mirrors
    /// the live package.
    /// </summary>
    protected void UpdatePackagesCache()
    {
        m_Vo.Packages.Clear();
        if (m_Packages.Count <= 0)
        {
            return;
        }
        foreach (var item in m_Packages)
        {
            m_Vo.Packages.Add(item.Key, item.Value.Vo);
        }
    }

    /// <summary>
    /// Does nothing when the vo has no equip array. Otherwise the local array is reused when its
    /// length matches, wiped, and refilled with one ItemVoData per non-null vo slot; null slots
    /// stay empty. The summed stats and the skin are then refreshed.
    /// </summary>
    protected void InitEquips()
    {
        if (m_Vo.Equips == null)
        {
            return;
        }
        if (m_Equips == null || m_Equips.Length != m_Vo.Equips.Length)
        {
            m_Equips = new ItemVoData[m_Vo.Equips.Length];
        }
        System.Array.Clear(m_Equips, 0, m_Equips.Length);
        int amount = m_Vo.Equips.Length;
        for (int i = 0; i < amount; i++)
        {
            if (m_Vo.Equips[i] != null)
            {
                var item = m_Vo.Equips[i];
                ItemVoData data = new ()
                {
                    Vo = item
                };
                m_Equips[i] = data;
            }
        }
        UpdateEquipFixProStore();
        UpdateEquipSkin();
    }
    /// <summary>
    /// Recomputes from scratch: e.g. a weapon with Atk 5 and a ring with Atk 3 leave Atk 8 in the
    /// store. Empty slots and items without Pro are skipped.
    /// </summary>
    protected virtual void UpdateEquipFixProStore()
    {
        if (m_Equips == null)
        {
            return;
        }
        m_EquipFixProStore.Clear();
        var length = m_Equips.Length;
        if (length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                var item = m_Equips[i];
                if (item != null && item.Lo.Pro != null && item.Lo.Pro.Count > 0)
                {
                    foreach (var pro in item.Lo.Pro)
                    {
                        if (!m_EquipFixProStore.ContainsKey(pro.Key))
                        {
                            m_EquipFixProStore.Add(pro.Key, pro.Value);
                        }
                        else
                        {
                            m_EquipFixProStore[pro.Key] += pro.Value;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the ItemType value as the slot index and returns null for indexes past the array end;
    /// an empty slot also yields null.
    /// </summary>
    public ItemVoData GetUsingEquip(ItemType type)
    {
        var index = (int)type;
        if (index >= m_Equips.Length)
        {
            return null;
        }
        return m_Equips[index];
    }
    /// <summary>
    /// Returns 0 for properties no equipped item modifies.
    /// </summary>
    public int GetUsingEquipFixPro(ActorProType type)
    {
        if (m_EquipFixProStore.ContainsKey(type))
        {
            return m_EquipFixProStore[type];
        }
        return 0;
    }
    /// <summary>
    /// Stores a clone in the slot chosen by the item's Lo.Type, replacing whatever was there. The
    /// steps run in order: skin, write-back into the vo, recomputed equip sums, then
    /// RefreshFinalPro, before the two events fire.
    /// </summary>
    public void EquipItem(ItemVoData item)
    {
        var vo = item.Vo.Clone<ItemVo>();
        ItemVoData data = new ()
        {
            Vo = vo
        };
        m_Equips[(int)item.Lo.Type] = data;
        UpdateEquipSkin();
        UpdateEquipsCache();
        UpdateEquipFixProStore();
        RefreshFinalPro();
        DispatchEvent(ActorProType.UpdateEquipEvent);
        DispatchEvent(ActorProType.UpdateBattleProEvent);
    }
    /// <summary>
    /// Writes each slot's ItemVo, or null for empty slots, back into m_Vo.Equips at the same index.
    /// </summary>
    private void UpdateEquipsCache()
    {
        var length = m_Equips.Length;
        for (int i = 0; i < length; i++)
        {
            var item = m_Equips[i];
            if (item != null)
            {
                m_Vo.Equips[i] = item.Vo;
            }
            else
            {
                m_Vo.Equips[i] = null;
            }
        }
    }
    /// <summary>
    /// Resets both nature caches, then looks up each nature id in NatureConfigLO. FixPro natures
    /// add into the property store and FixReward natures into the reward store, summing per key;
    /// other types add nothing. A nature id listed twice is counted twice.
    /// </summary>
    protected void InitNatureFixProStore()
    {
        m_NatureFixProStore.Clear();
        m_NatureFixRewardStore.Clear();
        if (m_Vo.Natures != null)
        {
            var length = m_Vo.Natures.Count;
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    var item = NatureConfigLO.Get(m_Vo.Natures[i]);
                    switch (item.Type)
                    {
                        case NatureFixType.FixPro:
                            if (item.FixPro != null && item.FixPro.Count > 0)
                            {
                                foreach (var pro in item.FixPro)
                                {
                                    if (!m_NatureFixProStore.ContainsKey(pro.Key))
                                    {
                                        m_NatureFixProStore.Add(pro.Key, pro.Value);
                                    }
                                    else
                                    {
                                        m_NatureFixProStore[pro.Key] += pro.Value;
                                    }
                                }
                            }
                            break;
                        case NatureFixType.FixReward:
                            if (item.FixReward != null && item.FixReward.Count > 0)
                            {
                                foreach (var reward in item.FixReward)
                                {
                                    if (!m_NatureFixRewardStore.ContainsKey(reward.Key))
                                    {
                                        m_NatureFixRewardStore.Add(reward.Key, reward.Value);
                                    }
                                    else
                                    {
                                        m_NatureFixRewardStore[reward.Key] += reward.Value;
                                    }
                                }
                            }
                            break;
                    }

                }
            }
        }
    }

    public List<int> Natures { get { return m_Vo.Natures; } }

    /// <summary>
    /// Returns 0 when no nature touches the property.
    /// </summary>
    public float GetNatureFixProRate(ActorProType type)
    {
        if (m_NatureFixProStore.ContainsKey(type))
        {
            return m_NatureFixProStore[type];
        }
        return 0f;
    }
    /// <summary>
    /// Returns 0 when no nature touches the reward type.
    /// </summary>
    public float GetNatureFixRewardRate(RewardType type)
    {
        if (m_NatureFixRewardStore.ContainsKey(type))
        {
            return m_NatureFixRewardStore[type];
        }
        return 0f;
    }
    /// <summary>
    /// Restores saved buffs with refresh off, so no RefreshFinalPro or BuffUpdate event runs per
    /// buff. Only buffs whose config Time is above 0 are added to the stores; the others stay in
    /// m_Vo.Buffs without a parser.
    /// </summary>
    protected void InitBuffs()
    {
        if (m_Vo.Buffs.Count > 0)
        {
            int length = m_Vo.Buffs.Count;
            for (int i = 0; i < length; i++)
            {
                if (BuffConfigLO.Get(m_Vo.Buffs[i].BaseId).Time > 0)
                {
                    AddBuff(m_Vo.Buffs[i], false);
                }
            }
        }
    }
    public bool HasBuffTag(string tag)
    {
        return m_BuffTagStore.ContainsKey(tag) && m_BuffTagStore[tag].Count > 0;
    }
    public bool HasBuffBaseId(int baseId)
    {
        return m_BuffBaseIdStore.ContainsKey(baseId) && m_BuffBaseIdStore[baseId].Count > 0;
    }
    /// <summary>
    /// Stack count: the number of live buff instances sharing baseId, 0 if none.
    /// </summary>
    public int GetBuffOverly(int baseId)
    {
        if (m_BuffBaseIdStore.ContainsKey(baseId))
        {
            return m_BuffBaseIdStore[baseId].Count;
        }
        return 0;
    }
    /// <summary>
    /// A buff id already present is ignored. A new one gets a pooled parser that listens for its
    /// own Complete event, adds its fixes to the totals, and is recorded in the vo and in the tag
    /// and base-id indexes.
    /// </summary>
    public void AddBuff(BuffVo vo, bool isRefreshPro = true)
    {
        if (!m_BuffStore.ContainsKey(vo.Id))
        {
            var parser = Singleton<PoolManager>.Instance.Impl<BuffParser>();
            parser.AddEventListener(BuffUpdateType.Complete, BuffCompleteHandler);
            parser.Init(vo);
            AddProFix(parser);
            m_BuffStore.Add(parser.Id, parser);
            // Skips adding when the vo already lists it, as happens when InitBuffs replays
            // m_Vo.Buffs.
            if (!m_Vo.Buffs.Contains(parser.Vo))
            {
                m_Vo.Buffs.Add(parser.Vo);
            }
            AddBuffQuoteToTagStore(parser);
            AddBuffQuoteToBaseIdStore(parser);
            // With isRefreshPro false the caller is responsible for refreshing final stats later.
            if (isRefreshPro)
            {
                RefreshFinalPro();
                DispatchEvent(ActorProType.BuffUpdate, parser.BaseId);

            }
        }
    }

    private void AddBuffQuoteToTagStore(BuffParser parser)
    {
        if (!m_BuffTagStore.ContainsKey(parser.Tag))
        {
            m_BuffTagStore.Add(parser.Tag, new ());
        }
        m_BuffTagStore[parser.Tag].Add(parser.Id);
    }
    private void RemoveBuffQuoteFromTagStore(BuffParser parser)
    {
        if (m_BuffTagStore.ContainsKey(parser.Tag))
        {
            var store = m_BuffTagStore[parser.Tag];
            if (store.Count > 0 && store.Contains(parser.Id))
            {
                store.Remove(parser.Id);
            }
        }
    }
    private void AddBuffQuoteToBaseIdStore(BuffParser parser)
    {
        if (!m_BuffBaseIdStore.ContainsKey(parser.BaseId))
        {
            m_BuffBaseIdStore.Add(parser.BaseId, new ());
        }
        m_BuffBaseIdStore[parser.BaseId].Add(parser.Id);
    }
    private void RemoveBuffQuoteFromBaseIdStore(BuffParser parser)
    {
        if (m_BuffBaseIdStore.ContainsKey(parser.BaseId))
        {
            var store = m_BuffBaseIdStore[parser.BaseId];
            if (store.Count > 0 && store.Contains(parser.Id))
            {
                store.Remove(parser.Id);
            }
        }
    }
    /// <summary>
    /// Adds the buff's flat and rate modifiers into the running totals; e.g. two buffs each giving
    /// Def +4 leave Def 8 in m_BuffFixProStore.
    /// </summary>
    private void AddProFix(BuffParser parser)
    {
        if (parser.Lo.ProFix.Count > 0)
        {
            foreach (var item in parser.Lo.ProFix)
            {
                if (!m_BuffFixProStore.ContainsKey(item.Key))
                {
                    m_BuffFixProStore.Add(item.Key, item.Value);
                }
                else
                {
                    m_BuffFixProStore[item.Key] += item.Value;
                }
            }
        }
        if (parser.Lo.ProFixRate.Count > 0)
        {
            foreach (var item in parser.Lo.ProFixRate)
            {
                if (!m_BuffFixProRateStore.ContainsKey(item.Key))
                {
                    m_BuffFixProRateStore.Add(item.Key, item.Value);
                }
                else
                {
                    m_BuffFixProRateStore[item.Key] += item.Value;
                }
            }
        }
    }
    /// <summary>
    /// Subtracts what AddProFix added for the same parser. Keys reduced to zero stay in the
    /// dictionaries, so getters then return 0.
    /// </summary>
    private void RemoveProFix(BuffParser parser)
    {
        if (parser.Lo.ProFix.Count > 0)
        {
            foreach (var item in parser.Lo.ProFix)
            {
                if (m_BuffFixProStore.ContainsKey(item.Key))
                {
                    m_BuffFixProStore[item.Key] -= item.Value;
                }
            }
        }
        if (parser.Lo.ProFixRate.Count > 0)
        {
            foreach (var item in parser.Lo.ProFixRate)
            {
                if (m_BuffFixProRateStore.ContainsKey(item.Key))
                {
                    m_BuffFixProRateStore[item.Key] -= item.Value;
                }
            }
        }
    }

    /// <summary>
    /// Fires when a buff parser reports Complete, so finished buffs remove themselves from the
    /// actor.
    /// </summary>
    private void BuffCompleteHandler(IEventListener<BuffUpdateType> target, object args = null)
    {
        RemoveBuff(target as BuffParser);
    }
    /// <summary>
    /// Ignores null and buffs not held. The base id is read first because the parser goes back to
    /// the pool before the event, and the fixes are subtracted while parser.Lo is still readable.
    /// </summary>
    public void RemoveBuff(BuffParser parser)
    {
        if (parser != null)
        {
            if (m_BuffStore.ContainsKey(parser.Id))
            {
                var id = parser.BaseId;
                RemoveBuffQuoteFromTagStore(parser);
                RemoveBuffQuoteFromBaseIdStore(parser);
                m_BuffStore.Remove(parser.Id);
                if (m_Vo.Buffs.Contains(parser.Vo))
                {
                    m_Vo.Buffs.Remove(parser.Vo);
                }
                RemoveProFix(parser);
                Singleton<PoolManager>.Instance.Recover(parser);
                RefreshFinalPro();
                DispatchEvent(ActorProType.BuffUpdate, id);
            }
        }
    }
    /// <summary>
    /// Looks up the parser by instance id; unknown ids are ignored.
    /// </summary>
    public void RemoveBuff(long id)
    {
        if (m_BuffStore.ContainsKey(id))
        {
            RemoveBuff(m_BuffStore[id]);

        }
    }
    /// <summary>
    /// Walks the list backwards because each RemoveBuff call removes that id from this same list.
    /// </summary>
    public void RemoveAllBuffFromTag(string tag)
    {
        if (m_BuffTagStore.ContainsKey(tag))
        {
            var ids = m_BuffTagStore[tag];
            if (ids.Count > 0)
            {
                for (int i = ids.Count - 1; i >= 0; i--)
                {
                    RemoveBuff(ids[i]);
                }
            }
        }
    }
    /// <summary>
    /// Same backward walk as RemoveAllBuffFromTag, over the base-id index.
    /// </summary>
    public void RemoveAllBuffFromBaseId(int baseId)
    {
        if (m_BuffBaseIdStore.ContainsKey(baseId))
        {
            var ids = m_BuffBaseIdStore[baseId];
            if (ids.Count > 0)
            {
                for (int i = ids.Count - 1; i >= 0; i--)
                {
                    RemoveBuff(ids[i]);
                }
            }
        }
    }
    /// <summary>
    /// Returns every parser to the pool and empties all buff indexes and totals, without refreshing
    /// stats or dispatching BuffUpdate. m_Vo.Buffs is not touched here.
    /// </summary>
    public void RemoveAllBuffs()
    {

        foreach (var item in m_BuffStore)
        {
            Singleton<PoolManager>.Instance.Recover(item.Value);
        }
        m_BuffStore.Clear();
        m_BuffTagStore.Clear();
        m_BuffBaseIdStore.Clear();
        m_BuffFixProStore.Clear();
        m_BuffFixProRateStore.Clear();
    }
    /// <summary>
    /// Returns 0 when no live buff changes the property.
    /// </summary>
    public int GetBuffFixPro(ActorProType type)
    {
        if (m_BuffFixProStore.ContainsKey(type))
        {
            return m_BuffFixProStore[type];
        }
        return 0;
    }
    /// <summary>
    /// Returns 0f when no live buff has a rate modifier for the property.
    /// </summary>
    public float GetBuffFixRatePro(ActorProType type)
    {
        if (m_BuffFixProRateStore.ContainsKey(type))
        {
            return m_BuffFixProRateStore[type];
        }
        return 0f;
    }
    /// <summary>
    /// Scans the buffs and returns the first whose config Tag matches, or null; with several
    /// matches the one returned depends on dictionary order.
    /// </summary>
    public BuffParser GetBuffParser(string tag)
    {
        if (m_BuffStore != null && m_BuffStore.Count > 0)
        {
            BuffParser parser = null;
            foreach (var item in m_BuffStore)
            {
                if (item.Value.Lo.Tag == tag)
                {
                    parser = item.Value;
                    break;
                }
            }
            return parser;
        }
        return null;
    }
    /// <summary>
    /// Returns null when there are no buffs; otherwise a list that can be empty when the type
    /// filter excludes every buff. ActorProType.Null means no filter.
    /// </summary>
    public List<string> GetBuffDesc(ActorProType type = ActorProType.Null, bool fillColor = true)
    {
        if (m_BuffStore != null && m_BuffStore.Count > 0)
        {
            var list = new List<string>();
            foreach (var item in m_BuffStore)
            {
                if (type != ActorProType.Null)
                {
                    if (!item.Value.ContainsProAffect(type))
                    {
                        continue;
                    }
                }
                list.Add(item.Value.GetDesc(fillColor));
            }
            return list;
        }
        return null;
    }
    /// <summary>
    /// Re-initialises both ranges from current stats, placed 0.2 above the root; the radius is the
    /// stat times 0.4, so an AtkRange of 5 gives 2.0. Listeners are cleared first so repeated
    /// calls, such as from each FreeActor, do not stack handlers.
    /// </summary>
    public virtual void UpdateRange()
    {
        // attack range
        m_AttackRangeHandler.ClearEventListener();
        m_AttackRangeHandler.Init(
            this,
            RangeType.Attack,
            new Vector3(0, 0.2f, 0),
            ProVo.AtkRange * 0.4f,
            TagType.MapActor
        );
        m_AttackRangeHandler.AddEventListener(RangeEventType.Update, AttackRangeUpdateHandler);
        // view range
        m_ViewRangeHandler.ClearEventListener();
        m_ViewRangeHandler.Init(
            this,
            RangeType.View,
            new (0, 0.2f, 0),
            ProVo.ViewRange * 0.4f,
            TagType.MapActor
        );
        m_ViewRangeHandler.AddEventListener(RangeEventType.Update, ViewRangeUpdateHandler);
    }
    /// <summary>
    /// Range membership changes are turned into actor property events that listeners can count
    /// from.
    /// </summary>
    protected virtual void AttackRangeUpdateHandler(IEventListener<RangeEventType> target, object args)
    {
        DispatchEvent(ActorProType.AttackRangeEnemyAmount);
    }
    protected virtual void ViewRangeUpdateHandler(IEventListener<RangeEventType> target, object args)
    {
        DispatchEvent(ActorProType.ViewRangeEnemyAmount);
    }
    public virtual void PlayAction(ActionType action)
    {
        PlayAction(action, null, null);
    }
    /// <summary>
    /// Without a skin nothing plays. A Hit is dropped unless the skin is currently idle, so it
    /// never cuts into another action.
    /// </summary>
    public virtual void PlayAction(ActionType action, System.Action<object[]> triggerHandler, params object[] args)
    {
        if (m_Skin != null)
        {
            if (action == ActionType.Hit && m_Skin.Action != ActionType.Idle)
            {
                return;
            }
            // 相同动作且为闲置时跳过
            if (m_Skin.Action == action && action == ActionType.Idle)
            {
                return;
            }
            m_Skin.PlayAction(action, triggerHandler, args);
        }
    }
    /// <summary>
    /// Plays the fall-down action and recovers the actor when it finishes; with no skin the actor
    /// is recovered at once.
    /// </summary>
    public void PlayDeadThenRecover()
    {
        if (m_Skin != null)
        {
            m_Skin.PlayAction(ActionType.ToFallDown, DeadThenRecover);
        }
        else
        {
            DeadThenRecover(null);
        }
    }
    /// <summary>
    /// Returns this actor to the pool; after this m_Vo is null.
    /// </summary>
    private void DeadThenRecover(object[] args)
    {
        Singleton<LogMgr>.Instance.Log("死亡动作播放完毕，开始回收 " + m_Vo.Name + m_Vo.Id);
        Singleton<PoolManager>.Instance.Recover(this);
    }
    /// <summary>
    /// Sets the state and then runs the callback straight away.
    /// </summary>
    public virtual void ChangeActionState(ActionStateType type, System.Action callback)
    {
        ActionState = type;
        callback?.Invoke();
    }
    public virtual void StopChangeActionState()
    {

    }
    /// <summary>
    /// Linear scan; returns the first handler of the type, or null.
    /// </summary>
    public RangeHandler GetRangeHandler(RangeType type)
    {
        int length = m_RangeHanders.Count;
        for (int i = 0; i < length; i++)
        {
            if (m_RangeHanders[i].Type == type)
            {
                return m_RangeHanders[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Overridable so subclasses can supply their own AI handler type.
    /// </summary>
    protected virtual IdeaHandler GetNewIdeaHandler()
    {
        return Singleton<PoolManager>.Instance.Impl<IdeaHandler>();
    }
    /// <summary>
    /// Restarts the actor under AI: stops and recycles any old idea handler, re-enables and
    /// rebuilds ranges, resets scale and active state, then creates, initialises and runs a new
    /// handler.
    /// </summary>
    public virtual void FreeActor()
    {
        if (m_ChatPop != null)
        {
            m_ChatPop.Desc = null;
        }
        if (m_IdeaHandler != null)
        {
            m_IdeaHandler.Stop();
            Singleton<PoolManager>.Instance.Recover(m_IdeaHandler);
            m_IdeaHandler = null;
        }
        RangeEnabled = true;
        UpdateRange();
        m_Root.localScale = Vector3.one;
        m_Root.gameObject.SetActive(true);
        m_IdeaHandler = GetNewIdeaHandler();
        m_IdeaHandler.Init(this);
        m_IdeaHandler.Execute();
    }
    /// <summary>
    /// Requires a skin; m_Skin is null after Recover.
    /// </summary>
    public virtual void UpdateSkin()
    {
        m_Skin.UpdateSkin();
    }
    /// <summary>
    /// Opposite of FreeActor: stops the AI, clears speech and disables both ranges, leaving the
    /// actor idle.
    /// </summary>
    public virtual void LockActor()
    {
        if (m_IdeaHandler != null)
        {
            m_IdeaHandler.Stop();
            Singleton<PoolManager>.Instance.Recover(m_IdeaHandler);
            m_IdeaHandler = null;
        }
        if (m_ChatPop != null)
        {
            m_ChatPop.Desc = null;
        }
        RangeEnabled = false;
    }
    /// <summary>
    /// The setter assumes both range handlers exist, which holds after the first Init.
    /// </summary>
    public bool RangeEnabled
    {
        get { return m_RangeEnabled; }
        set
        {
            m_RangeEnabled = value;
            m_ViewRangeHandler.Enabled = m_RangeEnabled;
            m_AttackRangeHandler.Enabled = m_RangeEnabled;
        }
    }
    public virtual void UpdateAi()
    {
        if (m_IdeaHandler != null)
        {
            m_IdeaHandler.Execute();
        }
    }

    /// <summary>
    /// Reports Idle when there is no skin.
    /// </summary>
    public virtual ActionType ActionType
    {
        get
        {
            if (m_Skin != null)
            {
                return m_Skin.Action;
            }
            return ActionType.Idle;
        }
    }
    /// <summary>
    /// Assigning a new AI state rebuilds the AI through FreeActor.
    /// </summary>
    public virtual IdeaStateType IdeaStateType
    {
        get { return m_Vo.IdeaType; }
        set
        {
            m_Vo.IdeaType = value;
            FreeActor();
        }
    }
    /// <summary>
    /// Fight shows the HP bar and every other state hides it; without a skin the getter reports
    /// Idle.
    /// </summary>
    public virtual ActionStateType ActionState
    {
        get
        {
            if (m_Skin != null)
            {
                return m_Skin.ActionState;
            }
            return ActionStateType.Idle;
        }
        set
        {
            if (m_Skin != null)
            {
                m_Skin.ActionState = value;
            }
            if (m_HpParser != null)
            {
                if (value == ActionStateType.Fight)
                {
                    m_HpParser.Type = HpBarType.AlwaysShow;
                }
                else
                {
                    m_HpParser.Type = HpBarType.AlwaysHide;
                }
            }
        }
    }
    public virtual int Layer
    {
        get { return m_Layer; }
        set
        {
            m_Layer = value;
            if (m_Skin != null)
            {
                m_Skin.Layer = m_Layer;
            }
            if (m_HpParser != null)
            {
                m_HpParser.Layer = m_Layer;
            }
        }
    }
    public virtual IdeaHandler IdeaHandler { get { return m_IdeaHandler; } }
    public virtual List<IdeaParserConfigLO> GetIdeas()
    {
        return Singleton<IdeaManager>.Instance.GetIdeaList(IdeaStateType);
    }
    /// <summary>
    /// Pushes visibility into each present part. When shown, the HP bar becomes visible only if its
    /// type is AlwaysShow; when hidden it is always hidden. The range handlers are also switched to
    /// match visibility.
    /// </summary>
    public virtual bool Visible
    {
        get { return m_Visible; }
        set
        {
            m_Visible = value;
            if (m_Skin != null)
            {
                m_Skin.Visible = m_Visible;
            }
            if (m_ChatPop != null)
            {
                m_ChatPop.Visible = m_Visible;
            }
            if (m_HpParser != null)
            {
                if (m_Visible && m_HpParser.Type == HpBarType.AlwaysShow)
                {
                    HpParser.Visible = true;
                }
                else if (!m_Visible)
                {
                    HpParser.Visible = false;
                }
            }
            if (m_ViewRangeHandler != null)
            {
                m_ViewRangeHandler.Enabled = m_Visible;
            }
            if (m_AttackRangeHandler != null)
            {
                m_AttackRangeHandler.Enabled = m_Visible;
            }
        }
    }
    /// <summary>
    /// Empty text is ignored, and nothing is shown while the actor is in battle.
    /// </summary>
    public virtual void ChatPop(string desc)
    {
        if (string.IsNullOrEmpty(desc))
        {
            return;
        }
        if (!Singleton<BattleManager>.Instance.IsInBattle(Id) && m_ChatPop != null)
        {
            m_ChatPop.Desc = desc;
        }
    }
    /// <summary>
    /// Reward types without a pop style are dropped. While the actor is inside a building
    /// (EntryBuildId above 0) rewards are logged for later instead of popped.
    /// </summary>
    public virtual void PopReward(RewardType type, int value, bool isCrit = false)
    {
        if (ActorProUtils.GetPopRewardType(type) == RewardPopType.Null)
        {
            return;
        }
        if (EntryBuildId > 0)
        {
            AddRewardLog(type, value, isCrit);
        }
        else
        {
            var args = ActorProUtils.GetRewardPopArgs(GetRewardPopId(), type, value, isCrit);
            Singleton<RewardPopManager>.Instance.PlayPop(args, Position + GetRewardPopOffset());
        }
    }
    /// <summary>
    /// Merges per reward type: gold of 5 then 7, one of them a crit, becomes a single log of 12
    /// marked crit.
    /// </summary>
    protected virtual void AddRewardLog(RewardType type, int value, bool isCrit = false)
    {
        if (!m_RewardLogs.ContainsKey(type))
        {
            m_RewardLogs.Add(type, ActorProUtils.GetRewardPopArgs(GetRewardPopId(), type, value, isCrit));
        }
        else
        {
            var item = m_RewardLogs[type];
            item.Value += value;
            item.IsCrit |= isCrit;
        }
    }
    /// <summary>
    /// Plays every logged pop at the current position and empties the log; returns how many pops
    /// were played, one per reward type.
    /// </summary>
    public int PopRewardLogs()
    {
        if (m_RewardLogs.Count > 0)
        {
            var length = m_RewardLogs.Count;
            foreach (var item in m_RewardLogs)
            {
                Singleton<RewardPopManager>.Instance.PlayPop(item.Value, Position + GetRewardPopOffset());
            }
            m_RewardLogs.Clear();
            return length;
        }
        return 0;
    }
    public virtual string GetRewardPopId()
    {
        return "Actor:" + Id;
    }
    protected virtual Vector3 GetRewardPopOffset()
    {
        return new Vector3(0, 0.3f, 0);
    }
    public virtual DirectionType Direction
    {
        get { return m_Skin.Direction; }
        set
        {
            m_Skin.Direction = value;
        }
    }
    /// <summary>
    /// Reassigns the current direction after scaling so the skin applies its facing again on the
    /// new scale.
    /// </summary>
    public virtual float Scale
    {
        get { return m_Skin.Scale; }
        set
        {
            m_Skin.Scale = value;
            Direction = Direction;
        }
    }
    public virtual Vector3 Position
    {
        get
        {
            if (m_Root != null)
            {
                return m_Root.position;
            }
            return Vector3.zero;
        }
        // A zero target only logs a warning and is still applied; z is corrected by IsometricUtils
        // before assignment.
        set
        {
            if (value.Equals(Vector3.zero))
            {
                Singleton<LogMgr>.Instance.LogWarning("移动出现问题");
            }
            if (m_Root != null)
            {
                m_Root.position = IsometricUtils.FixActorPositionZ(value);
            }
        }
    }
    public virtual Vector3 LocalPosition
    {
        get { return m_Root.localPosition; }
        set { m_Root.localPosition = IsometricUtils.FixActorPositionZ(value); }
    }
    public virtual Vector2Int IsoPosition
    {
        get
        {
            return Singleton<MapManager>.Instance.GetIsoPosition(Position);
        }
    }
    public ActorHpParser HpParser { get { return m_HpParser; } }
    public ActorColliderHandler ColliderHandler { get { return m_ColliderHandler; } }
    public virtual RangeHandler ViewRangeHandler { get { return m_ViewRangeHandler; } }
    public virtual RangeHandler AttackRangeHandler { get { return m_AttackRangeHandler; } }
    /// <summary>
    /// Passes the target id through the action's trigger arguments so the damage is applied when
    /// the skin fires the attack trigger.
    /// </summary>
    public virtual void DoAttack(IActor target)
    {
        PlayAction(ActionType.Attack, AttackTriggerHandler, target.Id);
    }
    /// <summary>
    /// args[0] is the boxed long id from DoAttack.
    /// </summary>
    protected virtual void AttackTriggerHandler(object[] args)
    {
        if (args != null)
        {
            long id = (long)args[0];
            Singleton<BattleManager>.Instance.DoAttack(m_Vo.Id, id, SkillEffectType.Damage);
        }
    }
    /// <summary>
    /// Clamps the new HP to 0..HpMax. E.g. HP 30 taking -50 gives 0, plays Hit and updates dead
    /// state. Healing 10 at full HP clamps back to the same value and returns with no event.
    /// </summary>
    public virtual void FixHp(int value)
    {
        var hp = m_Vo.ProVo.Hp;
        var maxHp = m_Vo.ProVo.HpMax;
        hp += value;
        hp = Mathf.Max(0, hp);
        hp = Mathf.Min(hp, maxHp);
        if (m_Vo.ProVo.Hp == hp)
        {
            return;
        }
        if (value < 0)
        {
            PlayAction(ActionType.Hit);
        }
        m_Vo.ProVo.Hp = hp;
        UpdateDeadState();
        DispatchEvent(ActorProType.HpRate);
    }
    /// <summary>
    /// The relation type is fixed when added by comparing the other actor's force to this actor's;
    /// duplicates are ignored.
    /// </summary>
    public virtual void AddBattleRelation(long id)
    {
        if (!m_BattleRelations.Contains(id))
        {
            m_BattleRelations.Add(id);
            var force = Singleton<MapManager>.Instance.GetActor(id).ForceType;
            if (force == ForceType)
            {
                m_BattleFriendRelations.Add(id);
            }
            else
            {
                m_BattleEnemyRelations.Add(id);
            }
        }
    }
    public void RemoveBattleRelation(long id)
    {
        if (m_BattleRelations.Contains(id))
        {
            m_BattleRelations.Remove(id);
            if (m_BattleFriendRelations.Contains(id))
            {
                m_BattleFriendRelations.Remove(id);
            }
            if (m_BattleEnemyRelations.Contains(id))
            {
                m_BattleEnemyRelations.Remove(id);
            }
        }
    }
    /// <summary>
    /// Returns the live lists; any other force type gives null.
    /// </summary>
    public List<long> GetBattleRelations(ForceType type)
    {
        return type switch
        {
            ForceType.All => m_BattleRelations,
            ForceType.Friend => m_BattleFriendRelations,
            ForceType.Enemy => m_BattleEnemyRelations,
            _ => null,
        };
    }
    public void ClearBattleRelations()
    {
        m_BattleRelations.Clear();
        m_BattleFriendRelations.Clear();
        m_BattleEnemyRelations.Clear();
    }
    public bool IsDead { get { return m_Vo.IsDead; } }
    public string Name { get { return m_Vo.Name; } set { m_Vo.Name = value; } }
    /// <summary>
    /// Clamped to 0..ActorMaxLevel. An unchanged value returns early, so final stats are refreshed
    /// and events sent only on a real change.
    /// </summary>
    public virtual int Level
    {
        get { return m_Vo.Level; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, RiskerModel.Instance.ActorMaxLevel);
            if (m_Vo.Level.Equals(value))
            {
                return;
            }
            m_Vo.Level = value;
            RefreshFinalPro();
            DispatchEvent(ActorProType.Level);
            DispatchEvent(ActorProType.UpdateBattleProEvent);
        }
    }
    /// <summary>
    /// Negative values become 0; unchanged values fire no event.
    /// </summary>
    public int Exp
    {
        get { return m_Vo.Exp; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, int.MaxValue);
            if (m_Vo.Exp == value)
            {
                return;
            }
            m_Vo.Exp = value;
            DispatchEvent(ActorProType.Exp);
        }
    }
    /// <summary>
    /// Experience needed for the current level from config, or 0 when the level has no entry.
    /// </summary>
    public virtual int TotalExp
    {
        get
        {
            var lo = ActorLevelConfigLO.Get(Level);
            if (lo != null)
            {
                return lo.Exp;
            }
            return 0;
        }
    }
    public virtual int Gold
    {
        get
        {
            return m_Vo.Gold;
        }
        set
        {
            value = ActorProUtils.FixValue(value, 0, int.MaxValue);
            if (m_Vo.Gold == value)
            {
                return;
            }
            m_Vo.Gold = value;
            DispatchEvent(ActorProType.Gold);
        }
    }
    /// <summary>
    /// These five needs are clamped to 0..100 (e.g. 120 becomes 100), and each change fires its own
    /// event followed by UpdateBaseProEvent.
    /// </summary>
    public int Energy
    {
        get { return ProVo.Energy; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, 100);
            if (ProVo.Energy == value)
            {
                return;
            }
            ProVo.Energy = value;
            DispatchEvent(ActorProType.Energy);
            DispatchEvent(ActorProType.UpdateBaseProEvent);
        }
    }
    public int Health
    {
        get { return ProVo.Health; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, 100);
            if (ProVo.Health == value)
            {
                return;
            }
            ProVo.Health = value;
            DispatchEvent(ActorProType.Health);
            DispatchEvent(ActorProType.UpdateBaseProEvent);
        }
    }
    public int Satiation
    {
        get { return ProVo.Satiation; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, 100);
            if (ProVo.Satiation == value)
            {
                return;
            }
            ProVo.Satiation = value;
            DispatchEvent(ActorProType.Satiation);
            DispatchEvent(ActorProType.UpdateBaseProEvent);
        }
    }
    public int Recreation
    {
        get { return ProVo.Recreation; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, 100);
            if (ProVo.Recreation == value)
            {
                return;
            }
            ProVo.Recreation = value;
            DispatchEvent(ActorProType.Recreation);
            DispatchEvent(ActorProType.UpdateBaseProEvent);
        }
    }
    public int Happiness
    {
        get { return ProVo.Happiness; }
        set
        {
            value = ActorProUtils.FixValue(value, 0, 100);
            if (ProVo.Happiness == value)
            {
                return;
            }
            ProVo.Happiness = value;
            DispatchEvent(ActorProType.Happiness);
            DispatchEvent(ActorProType.UpdateBaseProEvent);
        }
    }
    public float SpeedRate
    {
        get { return m_SpeedRate; }
        set { m_SpeedRate = value; }
    }
    /// <summary>
    /// Only movement uses SpeedRate; the other speeds read the stat directly.
    /// </summary>
    public virtual float MoveSpeed { get { return ProVo.MoveSpeed * SpeedRate; } }
    public virtual float WorkSpeed { get { return ProVo.WorkSpeed; } }
    public virtual float ResearchSpeed { get { return ProVo.ResearchSpeed; } }
    public virtual float ShoppingSpeed { get { return ProVo.ShoppingSpeed; } }
    public virtual int Atk { get { return m_Vo.ProVo.Atk; } }
    public virtual int Def { get { return m_Vo.ProVo.Def; } }
    public virtual float IdleTime
    {
        get { return m_Vo.IdleTime; }
        set
        {
            value = ActorProUtils.FixValue(value, 0f, int.MaxValue);
            if (!m_Vo.IdleTime.Equals(value))
            {
                m_Vo.IdleTime = value;
                DispatchEvent(ActorProType.IdleTime);
            }
        }
    }
    /// <summary>
    /// Each assignment fires AtHome, even when the id is unchanged.
    /// </summary>
    public long EntryBuildId
    {
        get { return m_Vo.EntryBuildId; }
        set
        {
            m_Vo.EntryBuildId = value;
            DispatchEvent(ActorProType.AtHome);
        }
    }
    public float WorkProgress { get { return m_WorkProgress; } set { m_WorkProgress = Mathf.Clamp(value, 0, 1); } }
    public virtual StateType StateType { get { return StateType.Idle; } }
    public virtual ForceType ForceType { get { return m_Vo.ForceType; } }
    public virtual ActorType ActorType { get { return m_Vo.Type; } }
    public virtual float AttackCooldown { get; set; }
    public ActorProVo BaseProVo { get { return m_Vo.BaseProVo; } }
    public ActorProVo ProVo { get { return m_Vo.ProVo; } }
    public int BattleIndex
    {
        get { return m_Vo.BattleIndex; }
        set
        {
            if (m_Vo.BattleIndex != value)
            {
                m_Vo.BattleIndex = value;
                DispatchEvent(ActorProType.BattleIndex);
            }
        }
    }

    public virtual bool IsValidWorkRect(BuildProxy proxy)
    {
        return true;
    }
    /// <summary>
    /// Manhattan distance in iso cells, e.g. (2,3) to (5,1) gives 3 + 2 = 5.
    /// </summary>
    public virtual float GetWorkDistance(BuildProxy proxy)
    {
        return VectorUtils.Manhattan(Singleton<MapManager>.Instance.GetIsoPosition(Position), proxy.IsoPosition);
    }

    protected abstract void UpdateEquipSkin();
    protected abstract IActorSkin GetActorSkin();
    protected abstract void UpdateDeadState();
    protected abstract bool BuffEnabled();
    public SkinVo GetSkinVo()
    {
        return m_Vo.SkinVo;
    }
    /// <summary>
    /// Direct cast; a SkinVo of another type throws InvalidCastException.
    /// </summary>
    public T GetSkinVo<T>() where T : SkinVo
    {
        return (T)m_Vo.SkinVo;
    }
    public int AttackRangeEnemyAmount
    {
        get
        {
            return m_AttackRangeHandler.GetEnemyCount(false);
        }
    }
    public int ViewRangeEnemyAmount
    {
        get
        {
            return m_ViewRangeHandler.GetEnemyCount(false);
        }
    }
    protected abstract void RefreshFinalPro();

    /// <summary>
    /// Cancels any running flight, puts the actor on the map and flies it to a point pulled back
    /// 0.2 along the travel direction; flying from (0,0,0) toward (1,0,0) ends at (0.8,0,0).
    /// </summary>
    public void ParabolaToPosition(Vector3 position)
    {
        if (m_ParabolaAmt != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_ParabolaAmt);
            m_ParabolaAmt = null;
        }
        Singleton<MapManager>.Instance.AddActor(this);
        var dir = (position - Position).normalized;
        var endPosition = position - dir * 0.2f;
        m_ParabolaAmt = Singleton<PoolManager>.Instance.Impl<ParabolaAnimation>();
        m_ParabolaAmt.Init(
            DisplyObject,
            Position,
            endPosition,
            0.3f,
            ParabolaToPositionDoneHandler,
            null
        );
        m_ParabolaAmt.Play();
    }
    /// <summary>
    /// Landing in the open is recorded with JobModel as a fall-down.
    /// </summary>
    private void ParabolaToPositionDoneHandler(object args)
    {
        // 落地
        Model<JobModel, BaseModelEvent>.Instance.AddFallDown(Id);
    }
    /// <summary>
    /// With no build id or an unknown build, the actor only has its rotation reset. Otherwise its
    /// fall-down record is removed and it flies to just short of the entry nearest its position.
    /// </summary>
    public void ParabolaToBuild(long buildId)
    {
        if (m_ParabolaAmt != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_ParabolaAmt);
            m_ParabolaAmt = null;
        }
        Singleton<MapManager>.Instance.AddActor(this);
        if (buildId > 0)
        {
            var proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(buildId);
            if (proxy != null)
            {
                Model<JobModel, BaseModelEvent>.Instance.RemoveFallDown(Id);
                var pos = proxy.GetNearEntryPosition(Position);
                var direction = (pos - Position).normalized;
                pos = pos - direction * 0.2f;
                m_ParabolaAmt = Singleton<PoolManager>.Instance.Impl<ParabolaAnimation>();
                m_ParabolaAmt.Init(
                    DisplyObject,
                    Position,
                    pos,
                    0.3f,
                    ParabolaToBuildDoneHandler,
                    buildId
                );
                m_ParabolaAmt.Play();
            }
            else
            {
                DisplyObject.transform.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            DisplyObject.transform.localEulerAngles = Vector3.zero;
        }
    }
    /// <summary>
    /// args is the build id passed to Init; if the build still exists the actor is hidden and
    /// entered into it.
    /// </summary>
    private void ParabolaToBuildDoneHandler(object args)
    {
        long id = (long)args;
        if (id > 0)
        {
            var proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(id);
            if (proxy != null)
            {
                Visible = false;
                EntryBuildId = proxy.Id;
                proxy.Entry(Id);
            }
        }
    }

    #endregion
    public ActorVo Vo { get { return m_Vo; } }
    #region  Impl
    public virtual void Impl()
    {

    }

    /// <summary>
    /// Returns pooled parts and clears per-vo state so the actor can be reused. m_Root and the
    /// range handler objects are kept and only cleared or parked under the cache transform, which
    /// is why Init reuses them.
    /// </summary>
    public virtual void Recover()
    {
        m_ViewRangeHandler.Clear();
        m_AttackRangeHandler.Clear();
        ClearBattleRelations();
        ClearEventListener();
        if (m_Root != null)
        {
            m_Root.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
            m_Root.gameObject.SetActive(false);
        }
        if (m_Skin != null)
        {
            m_Skin.ClearActionHandler();
        }
        if (m_Skin != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_Skin);
            m_Skin = null;
        }
        if (m_HpParser != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_HpParser);
            m_HpParser = null;
        }
        if (m_IdeaHandler != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_IdeaHandler);
            m_IdeaHandler = null;
        }
        if (m_ColliderHandler != null)
        {
            m_ColliderHandler.Enabled = false;
            m_ColliderHandler = null;
        }
        if (m_BuffHandler != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_BuffHandler);
            m_BuffHandler = null;
        }
        if (m_ParabolaAmt != null)
        {
            Singleton<PoolManager>.Instance.Recover(m_ParabolaAmt);
            m_ParabolaAmt = null;
        }
        RemoveAllBuffs();
        m_EquipFixProStore.Clear();
        m_NatureFixProStore.Clear();
        m_Packages.Clear();
        m_Equips = null;
        m_RewardLogs.Clear();
        // Properties that read m_Vo are unusable from here until the next Init.
        m_Vo = null;
        m_Visible = true;
        m_SpeedRate = 1;
        if (m_Root != null)
        {
            m_Root.gameObject.SetActive(false);
        }
    }

    protected BaseActor()
    {

    }
    #endregion
}
