/*
 * Base class for town residents. Init names and places the actor, starts a TimerHeap check
 * (TimePassHandler) that feeds HP back, syncs the fall-down state with JobModel, and applies the
 * stored home. The Home setter derives a square work rectangle around the home building. A change
 * of action state plays a transition animation and passes a one-shot callback to
 * ChangeActionStateCompleteHandler. At zero HP the actor falls down, at full HP it revives and
 * either leaves its building or goes idle, and Recover stops the timer and drops any pending
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ResidentActor : BaseActor
{
    // 小人Vo
    private ResidentVo m_ResidentVo;

    // 当前变更动作状态回调
    private System.Action m_ChangeActionTypeCallback;

    // 检查属性间隔
    private const float CheckProTime = 1f;

    // 时间消逝ID
    private uint m_TimePassId = 0;

    // 工作范围
    protected RectInt m_WorkRect;

    // 初始化
    public override void Init(ActorVo vo)
    {
        // Cached first, so if base.Init reaches members overridden here that read this field, they
        // do not find null.
        m_ResidentVo = vo as ResidentVo;
        base.Init(vo);

        if (m_ChatPop != null) m_ChatPop.Offset = new Vector3(-0.1f, 0.42f, -0.06f);

        m_Root.name = vo.Name + ":" + vo.Id;
        Scale = 0.15f;
        Position = vo.Position;
        // Clearing before adding stops a pooled actor that is initialised again from holding two
        // timers.
        ClearTimePass();
        m_TimePassId = Singleton<TimerHeap>.Instance.AddTimer(CheckProTime, TimePassHandler);

        // Runs the death check at spawn. A resident loaded with zero HP goes straight to
        // fall-down, and one already flagged dead is registered with JobModel below.
        UpdateDeadState();
        if (m_Vo.IsDead)
        {
            Model<JobModel, BaseModelEvent>.Instance.AddFallDown(Id);
        }

        RefreshFinalPro();

        // 居住地
        if (m_ResidentVo.Home > 0)
        {
            Home = m_ResidentVo.Home;
        }
        m_HpParser.Init(this, HpBarType.AlwaysHide, m_Root, new Vector3(-0.188f, 0.0f, -0.011f));
    }

    // 获取Skin
    protected override IActorSkin GetActorSkin()
    {
        ResidentActorSkin skin = (ResidentActorSkin)Singleton<PoolManager>.Instance.Impl<ResidentActorSkin>();
        skin.Init((ResidentSkinVo)m_Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_Root);
        skin.InitInputCollider(Id, TagType.InputActor);
        skin.Layer = 10;
        skin.SortLayerName = "GameMap";
        skin.SortingOrder = 0;
        skin.InputEnabled = true;
        skin.Scale = 0.15f;
        return skin;
    }

    // 更换皮肤
    public void UpdateSkin(ResidentSkinVo vo)
    {
        // The skin data takes this actor's id and name before it is stored and applied, then the
        // equipment overlays are rebuilt on top.
        vo.Id = Id;
        vo.Name = Name;
        m_Vo.SkinVo = vo;
        ((ResidentActorSkin)m_Skin).Init(vo, PrefabSubFolderName.ActorSkinRoots, m_Root);
        UpdateEquipSkin();
    }

    // 清理检查属性
    protected void ClearTimePass()
    {
        if (m_TimePassId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimePassId);
            m_TimePassId = 0;
        }
    }

    /// <summary>
    /// 变更动作状态
    /// </summary>
    /// <param name="type"></param>
    /// <param name="callback"></param>
    public override void ChangeActionState(ActionStateType type, System.Action callback)
    {
        m_ChangeActionTypeCallback = callback;
        // Asking for the current state completes at once and fires the callback synchronously,
        // with no animation.
        if (ActionState == type)
        {
            ChangeActionStateCompleteHandler();
            return;
        }
        Singleton<LogMgr>.Instance.Log("【" + Vo.Name + "】变更动作状态", ActionState);
        // From None the state changes before the ToAttack animation plays. From any other state
        // ToIdle plays first and the state is set afterwards.
        if (ActionState == ActionStateType.None)
        {
            ActionState = type;
            PlayAction(ActionType.ToAttack, ChangeActionStateCompleteHandler);
        }
        else
        {
            PlayAction(ActionType.ToIdle, ChangeActionStateCompleteHandler);
            ActionState = type;
        }
    }

    // 变更动作状态完成处理
    private void ChangeActionStateCompleteHandler(params object[] args)
    {
        if (m_ChangeActionTypeCallback != null)
        {
            // The field is nulled before the call, so the callback may start another change
            // without this code wiping out the new callback.
            System.Action callback = m_ChangeActionTypeCallback;
            m_ChangeActionTypeCallback = null;
            callback();
        }
    }

    // 停止变更动作状态状态
    public override void StopChangeActionState()
    {
        // Dropping the callback lets the pending transition animation finish without notifying
        // anyone.
        m_ChangeActionTypeCallback = null;
    }

    // 搬运
    public void CarryActor(long id)
    {
        if (m_Skin != null)
        {
            m_Skin.CarryActor(id);
        }
    }

    /// <summary>
    /// 是否正在搬运
    /// </summary>
    /// <returns></returns>
    public bool IsCarryingActor()
    {
        if ((m_Skin != null))
        {
            return m_Skin.IsCarryingActor();
        }
        return false;
    }

    // 放下
    public void StopCarryActor(bool isResetTarget = true)
    {
        if (m_Skin != null)
        {
            m_Skin.StopCarryActor(isResetTarget);
        }
    }

    // 刷新属性
    protected override void RefreshFinalPro()
    {
        ActorProUtils.RefreshResidentPro(this);
    }

    // 时间消逝处理
    protected virtual void TimePassHandler()
    {
        // Example with HpMax 200: a fallen resident not yet aided gets FixHp(10), one whose
        // ActionState is None gets FixHp(6), and other states get nothing.
        if (IdeaStateType == IdeaStateType.FallDown)
        {
            if (!Model<JobModel, BaseModelEvent>.Instance.IsAided(Id))
            {
                FixHp(Mathf.RoundToInt(ProVo.HpMax * 0.05f));
            }
        }
        else if (ActionState == ActionStateType.None)
        {
            FixHp(Mathf.RoundToInt(ProVo.HpMax * 0.03f));
        }
    }

    // 死亡状态
    protected override void UpdateDeadState()
    {
        // The first time HP reaches zero, the battle is logged if the resident is in one, the
        // actor is marked dead, switched to FallDown, plays the fall animation and a friend-down
        // event is sent. This version also dispatches UpdateBehavior.
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            if (BattleIndex > 0)
            {
                string log = ColorUtils.SetTextColor(Name, "#FF9900") + "重伤倒地，撤离战场。";
                Singleton<BattleManager>.Instance.AddBattleLog(BattleIndex, log);
            }
            m_Vo.IsDead = true;
            IdeaStateType = IdeaStateType.FallDown;
            DispatchEvent(ActorProType.UpdateBehavior);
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
    protected virtual void DeadActionCompleteHandler(params object[] args)
    {
        if (IsDead)
        {
            // Registered with JobModel only after the fall animation ends, and only if the
            // resident is still dead by then.
            Model<JobModel, BaseModelEvent>.Instance.AddFallDown(Id);
            HpParser.Type = HpBarType.AlwaysHide;
        }
    }

    // 强制类型
    public override ForceType ForceType
    {
        get { return ForceType.Friend; }
    }

    // 刷新武器
    protected override void UpdateEquipSkin()
    {
        //装备更新
        ResidentSkinVo skinVo = GetSkinVo<ResidentSkinVo>();
        // Cleared first so only the current weapon's overlay remains. Only slot 0 is read. With no
        // weapon skin the actor counts as melee; otherwise it is melee when the equipped attack
        // range is 1 or less.
        skinVo.OverlySkins.Clear();
        var equip = m_Equips[0];
        if (equip != null && equip.Lo.Skin > 0)
        {
            Actor.SkinConfigLO skin = Actor.SkinConfigLO.Get(equip.Lo.Skin);
            skinVo.OverlySkins.Add(skin.Type, skin.id);
            skinVo.IsMelee = GetUsingEquipFixPro(ActorProType.AtkRange) <= 1;
        }
        else
        {
            skinVo.IsMelee = true;
        }
        UpdateSkin();
    }

    // 是否是合法工作范围
    public override bool IsValidWorkRect(BuildProxy proxy)
    {
        // With no home the rectangle has zero size, and RectInt.Contains is then false for every
        // position.
        if (m_WorkRect.Contains(proxy.IsoPosition))
        {
            return true;
        }
        return false;
    }

    // 家
    public long Home
    {
        set
        {
            m_ResidentVo.Home = value;
            // Example: a home at iso (10, 3) with affect size 5 gives x = 5, y = 0 after clamping,
            // and a rectangle 11 wide and 11 high. Clamping moves the corner but keeps the size,
            // so near the origin the area reaches further on the far side.
            if (Model<BuildModel, BuildModelEventType>.Instance.HasBuild(value))
            {
                BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_ResidentVo.Home);
                int size = Model<BuildModel, BuildModelEventType>.Instance.GetHomeAffectSize();
                int x = Mathf.Max(0, build.IsoPosition.x - size);
                int y = Mathf.Max(0, build.IsoPosition.y - size);
                int width = size * 2;
                int height = size * 2;
                m_WorkRect = VectorUtils.UpdateRect(m_WorkRect, x, y, width + 1, height + 1);
            }
            else
            {
                // An unknown building id is still stored as the home, but the work area is
                // emptied.
                m_WorkRect = VectorUtils.UpdateRect(m_WorkRect, 0, 0, 0, 0);
            }
            Model<RiskerModel, RiskerModelEvent>.Instance.DispatchEvent(RiskerModelEvent.AnyResidentUpdateHome);
            UpdateAi();
        }
        get { return m_ResidentVo.Home; }
    }

    // 获取工作距离
    public override float GetWorkDistance(BuildProxy proxy)
    {
        // Manhattan distance from the home to the building. It is float.MaxValue when there is no
        // existing home, so such residents compare as the furthest.
        if (Home > 0 && Model<BuildModel, BuildModelEventType>.Instance.HasBuild(Home))
        {
            return VectorUtils.Manhattan(Model<BuildModel, BuildModelEventType>.Instance.GetBuild(Home).IsoPosition, proxy.IsoPosition);
        }
        return float.MaxValue;
    }

    // 增加指派工作
    public virtual void AddAssignWork(BuildProxy proxy)
    {

    }

    // 移除指派工作
    public virtual void RemoveAssignWork(BuildProxy proxy)
    {

    }

    // 指派工作
    public virtual List<BuildProxy> AssignWorks
    {
        // Auto-property with no setter, so unless a subclass overrides it, it returns null.
        get;
    }

    public ResidentVo ResidentVo
    {
        get { return m_ResidentVo; }
    }

    // 回收
    public override void Recover()
    {
        // The timer and the callback are cleared before base.Recover, so a pooled actor gets no
        // late ticks or completions.
        ClearTimePass();
        m_ChangeActionTypeCallback = null;
        base.Recover();
    }
}
