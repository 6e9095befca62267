/*
 * Adds needs and assigned work to a resident. Each timer tick runs the base HP step, then drifts
 * energy, health, satiation and recreation using a last-update time per type. Assigned work
 * buildings are kept as proxies and mirrored as ids into RiskerVo.AssignWorks. Ranges follow the
 * idea state, and speed and combat stats combine base values with actor and player buffs. A
 * 15-second think cooldown sits beside the thinking bubble, and Recover empties all of this before
 * the base class pools the actor.
 */
using System.Collections.Generic;
using UnityEngine;

public class RiskerActor : ResidentActor
{
    // 冒险家Vo
    protected RiskerVo m_RiskerVo;

    // 上次时间储存
    protected Dictionary<ActorProType, float> m_LastTimeStore = new Dictionary<ActorProType, float>();

    // 指派工作列表
    protected List<BuildProxy> m_AssignWorks = new List<BuildProxy>();

    // 思考间隔
    private const float ThinkCd = 15f;

    // 下次可思考的时间
    private float m_ThinkTimeCd;

    // 思考气泡
    private ActorThinkingPop m_ThinkingPop;

    // 初始化
    public override void Init(ActorVo vo)
    {
        m_RiskerVo = vo as RiskerVo;
        base.Init(vo);
        // Assigned work is rebuilt after base.Init using the RiskerVo cached above. Old timestamps
        // are dropped so the needs drift from now.
        InitAssignWorkInfo();
        m_LastTimeStore.Clear();
    }

    // 视野范围更新
    public override void UpdateRange()
    {
        // Idle enables both ranges with sizes of 0.4 times the stat. BattleActor clears the view
        // range and makes the attack range a box 1.5 times the range on X and 5 by 5 otherwise.
        // FallDown and every other state disable both.
        switch (IdeaStateType)
        {
            case IdeaStateType.Idle:
                m_AttackRangeHandler.Enabled = true;
                m_ViewRangeHandler.Enabled = true;

                // 建立攻击范围
                m_AttackRangeHandler.ClearEventListener();
                m_AttackRangeHandler.Init(this, RangeType.Attack, new Vector3(0.0f, 0.2f, 0.0f), ProVo.AtkRange * 0.4f, TagType.MapActor);
                m_AttackRangeHandler.AddEventListener(RangeEventType.Update, AttackRangeUpdateHandler);

                // 建立观察范围
                m_ViewRangeHandler.ClearEventListener();
                m_ViewRangeHandler.Init(this, RangeType.View, new Vector3(0.0f, 0.2f), ProVo.ViewRange * 0.4f, TagType.MapActor);
                m_ViewRangeHandler.AddEventListener(RangeEventType.Update, ViewRangeUpdateHandler);
                break;

            case IdeaStateType.BattleActor:
                m_AttackRangeHandler.Enabled = true;
                m_ViewRangeHandler.Clear();

                // 建立攻击范围
                m_AttackRangeHandler.ClearEventListener();
                m_AttackRangeHandler.Init(this, RangeType.Attack, new Vector3(0.0f, 0.2f), new Vector3(ProVo.AtkRange * 1.5f, 5.0f, 5.0f), TagType.MapActor);
                m_AttackRangeHandler.AddEventListener(RangeEventType.Update, AttackRangeUpdateHandler);
                break;

            case IdeaStateType.FallDown:
                m_AttackRangeHandler.Enabled = false;
                m_ViewRangeHandler.Enabled = false;
                break;

            default:
                m_AttackRangeHandler.Enabled = false;
                m_ViewRangeHandler.Enabled = false;
                break;
        }
    }

    // 时间消逝处理
    protected override void TimePassHandler()
    {
        // The base HP step runs first. All four needs then use one timestamp, so they are measured
        // against the same moment.
        base.TimePassHandler();
        // 气节 体力 饱腹 愉悦
        float now = Singleton<TimerHeap>.Instance.Timestamp;
        CheckTimePassPro(ActorProType.Energy, now);
        CheckTimePassPro(ActorProType.Health, now);
        CheckTimePassPro(ActorProType.Satiation, now);
        CheckTimePassPro(ActorProType.Recreation, now);
    }

    // 检查时间消逝属性
    private void CheckTimePassPro(ActorProType type, float now)
    {
        // The change is elapsed seconds times the model's rate. With rate 0.2 and 3 seconds the
        // result is 0.6, below 1, so the last time stays put and time keeps adding up until 5
        // seconds give 1.
        float change = (now - GetLastTime(type)) * Model<RiskerModel, RiskerModelEvent>.Instance.GetTimePassAffectPro(type);
        if (System.Math.Abs(change) >= 1)
        {
            // Once a change is applied the clock resets, and the fraction is lost to rounding up:
            // -1.5 becomes -1 and 1.5 becomes 2.
            FixLastTime(type, now);
            switch (type)
            {
                case ActorProType.Energy:
                    Energy += Mathf.CeilToInt(change);
                    break;
                case ActorProType.Health:
                    Health += Mathf.CeilToInt(change);
                    break;
                case ActorProType.Satiation:
                    Satiation += Mathf.CeilToInt(change);
                    break;
                case ActorProType.Recreation:
                    Recreation += Mathf.CeilToInt(change);
                    break;
            }
        }
    }

    // 获取上次时间
    private float GetLastTime(ActorProType type)
    {
        if (!m_LastTimeStore.ContainsKey(type))
        {
            // A type seen for the first time starts at now, so its first check gives zero change.
            m_LastTimeStore.Add(type, Singleton<TimerHeap>.Instance.Timestamp);
        }
        return m_LastTimeStore[type];
    }

    // 修正上次时间
    private void FixLastTime(ActorProType type, float value)
    {
        if (!m_LastTimeStore.ContainsKey(type))
        {
            m_LastTimeStore.Add(type, 0);
        }
        m_LastTimeStore[type] = value;
    }

    // 死亡状态
    protected override void UpdateDeadState()
    {
        // Same fall and revive rules as the resident, except that UpdateBehavior is not dispatched
        // on falling.
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            if (BattleIndex > 0)
            {
                string log = ColorUtils.SetTextColor(Name, "#FF9900") + "重伤倒地，撤离战场。";
                Singleton<BattleManager>.Instance.AddBattleLog(BattleIndex, log);
            }
            m_Vo.IsDead = true;
            IdeaStateType = IdeaStateType.FallDown;
            PlayAction(ActionType.ToFallDown, DeadActionCompleteHandler);
            // 朋友死亡
            Model<RiskerModel, RiskerModelEvent>.Instance.DispatchEvent(RiskerModelEvent.AnyFirendDie);

            Singleton<LogMgr>.Instance.Log("【" + m_Vo.Name + "】已经死亡。");
        }
        else if (m_Vo.IsDead && m_Vo.ProVo.Hp >= m_Vo.ProVo.HpMax)
        {
            m_Vo.IsDead = false;
            Model<JobModel, BaseModelEvent>.Instance.RemoveFallDown(Id);
            if (EntryBuildId > 0)
            {
                BuildProxy buildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(EntryBuildId);
                if (buildProxy != null)
                {
                    buildProxy.Exit(Id);
                }
                EntryBuildId = 0;
                IdeaStateType = IdeaStateType.Reset;
            }
            else
            {
                PlayAction(ActionType.Idle);
                IdeaStateType = IdeaStateType.Idle;
            }
        }
    }

    // 死亡动作完成处理
    protected override void DeadActionCompleteHandler(params object[] args)
    {
        if (IsDead)
        {
            // The actor leaves any battle first. The second IsInBattle check then decides whether
            // it is registered with JobModel, which also needs a home.
            if (Singleton<BattleManager>.Instance.IsInBattle(Id))
            {
                Singleton<BattleManager>.Instance.ActorExitBattle(Id);
            }
            if (Home > 0 && !Singleton<BattleManager>.Instance.IsInBattle(Id))
            {
                Model<JobModel, BaseModelEvent>.Instance.AddFallDown(Id);
            }
            HpParser.Type = HpBarType.AlwaysHide;
        }
    }

    // 强制类型
    public override ForceType ForceType
    {
        get { return ForceType.Friend; }
    }

    // 初始化指派工作
    protected void InitAssignWorkInfo()
    {
        // Runs only when the vo lists ids. Ids whose building no longer exists are skipped, but
        // they stay in the vo until the next add or remove rewrites the list.
        if (m_RiskerVo.AssignWorks.Count > 0)
        {
            m_AssignWorks.Clear();
            var count = m_RiskerVo.AssignWorks.Count;
            for (int i = 0; i < count; i++)
            {
                BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_RiskerVo.AssignWorks[i]);
                if (build != null)
                {
                    m_AssignWorks.Add(build);
                }
            }
        }
    }

    // 增加指派工作
    public override void AddAssignWork(BuildProxy proxy)
    {
        // Duplicates are ignored, and each accepted change rewrites the vo's id list.
        if (!m_AssignWorks.Contains(proxy))
        {
            m_AssignWorks.Add(proxy);
            UpdateAssignWorkCache();
        }
    }

    // 移除指派工作
    public override void RemoveAssignWork(BuildProxy proxy)
    {
        if (m_AssignWorks.Contains(proxy))
        {
            m_AssignWorks.Remove(proxy);
            UpdateAssignWorkCache();
        }
    }

    // 指派工作
    public override List<BuildProxy> AssignWorks
    {
        get { return m_AssignWorks; }
    }

    // 刷新指派缓存
    private void UpdateAssignWorkCache()
    {
        // Rebuilt from scratch in list order, so after any add or remove the vo matches
        // m_AssignWorks.
        m_RiskerVo.AssignWorks.Clear();
        if (m_AssignWorks.Count > 0)
        {
            var count = m_AssignWorks.Count;
            for (int i = 0; i < count; i++)
            {
                var build = m_AssignWorks[i];
                m_RiskerVo.AssignWorks.Add(build.Id);
            }
        }
    }

    /// <summary>
    /// 移动速度
    /// </summary>
    public override float MoveSpeed
    {
        get
        {
            // Example: an actor buff of 0.2, a player buff of 0.1 and SpeedRate 1 give rate 1.3;
            // base speed 2 plus a flat 0.5 then yields 3.25. The rate never drops below 0.1.
            float rate = (1.0f
                + GetBuffFixRatePro(ActorProType.MoveSpeed)
                + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentMoveSpeed)
                ) * SpeedRate;
            rate = Mathf.Clamp(rate, 0.1f, int.MaxValue);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.MoveSpeed)) * rate;
        }
    }

    /// <summary>
    /// 工作速度
    /// </summary>
    public override float WorkSpeed
    {
        get
        {
            // Unlike MoveSpeed, there is no SpeedRate factor and no lower clamp here.
            float rate = 1.0f
                + GetBuffFixRatePro(ActorProType.WorkSpeed)
                + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentWorkSpeed);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.WorkSpeed)) * rate;
        }
    }

    /// <summary>
    /// 研究速度
    /// </summary>
    public override float ResearchSpeed
    {
        get
        {
            // This also uses the ResidentWorkSpeed player buff.
            float rate = 1.0f
                + GetBuffFixRatePro(ActorProType.ResearchSpeed)
                + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentWorkSpeed);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.ResearchSpeed)) * rate;
        }
    }

    /// <summary>
    /// 购物速度
    /// </summary>
    public override float ShoppingSpeed
    {
        get
        {
            float rate = 1.0f
                + GetBuffFixRatePro(ActorProType.ShoppingSpeed)
                + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentShoppingSpeed);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.ShoppingSpeed)) * rate;
        }
    }

    /// <summary>
    /// 攻击力
    /// </summary>
    public override int Atk
    {
        get
        {
            // Example: Atk 100, a flat +10 and rates summing to -1.2 give rate -0.2, which is
            // clamped to 0.1, so the result is floor(110 × 0.1) = 11.
            float rate = 1f + 
                GetBuffFixRatePro(ActorProType.Atk) +
                Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentAtk);
            rate = Mathf.Clamp(rate, 0.1f, int.MaxValue);
            return Mathf.FloorToInt((ProVo.Atk + GetBuffFixPro(ActorProType.Atk)) * rate);
        }
    }

    // 防御力
    public override int Def
    {
        get
        {
            var rate = 1f +
                GetBuffFixRatePro(ActorProType.Def) +
                Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.ResidentDef);
            rate = Mathf.Clamp(rate, 0.1f, int.MaxValue);
            return Mathf.FloorToInt((ProVo.Def + GetBuffFixPro(ActorProType.Def)) * rate);
        }
    }

    // Buff是否可用
    protected override bool BuffEnabled()
    {
        return true;
    }

    public RiskerVo RiskerVo
    {
        get { return m_RiskerVo; }
    }

    // 是否已被救
    public bool IsRescued
    {
        // Read live from JobModel on every call; nothing is cached.
        get { return Model<JobModel, BaseModelEvent>.Instance.IsAided(Id); }
    }

    // 下次可思考的时间
    public float ThinkTimeCd
    {
        get { return m_ThinkTimeCd; }
    }

    // 刷新思考冷却
    public void UpdateThinkCd()
    {
        // The next allowed think time is 15 seconds after the current TimerHeap timestamp.
        m_ThinkTimeCd = Singleton<TimerHeap>.Instance.Timestamp + ThinkCd;
    }

    // 当前可表达的心情（ActorFeelingType 尚无心情可选）
    public ActorFeelingType GetValidFeeling()
    {
        return ActorFeelingType.None;
    }

    // 思考气泡
    public void ThinkPop(ActorFeelingType type, float duration, float cd)
    {
        if (m_ThinkingPop == null)
        {
            // The bubble is taken from the pool once and reused; its visibility is copied from the
            // actor each time it shows.
            m_ThinkingPop = Singleton<PoolManager>.Instance.Impl<ActorThinkingPop>();
            m_ThinkingPop.Init(m_Root);
        }
        m_ThinkingPop.Visible = Visible;
        m_ThinkingPop.Show(type, duration, cd);
    }

    // 回收
    public override void Recover()
    {
        m_LastTimeStore.Clear();
        m_AssignWorks.Clear();
        m_ThinkTimeCd = 0;
        if (m_ThinkingPop != null)
        {
            // The bubble goes back to the pool and the reference is cleared, so a reused actor
            // fetches a fresh one.
            Singleton<PoolManager>.Instance.Recover(m_ThinkingPop);
            m_ThinkingPop = null;
        }
        base.Recover();
    }
}
