/*
 * A resident variant for tourists. It has no attack or view ranges and no buffs, and it registers
 * a fall-down or has a valid work area only when a home is set. Changes to its shopping count are
 * broadcast as an event, and its move and shopping speed draw on the visitor player buffs.
 */
using UnityEngine;

// 游客角色
public class VisitorActor : ResidentActor
{
    // 游客VO
    private VisitorVo m_VisitorVo;

    // 初始化
    public override void Init(ActorVo vo)
    {
        m_VisitorVo = vo as VisitorVo;
        base.Init(vo);
    }

    // 视野范围更新
    public override void UpdateRange()
    {
        // Both ranges stay off whatever the idea state.
        m_AttackRangeHandler.Enabled = false;
        m_ViewRangeHandler.Enabled = false;
    }

    // 死亡状态
    protected override void UpdateDeadState()
    {
        // Same fall and revive flow as the other residents; UpdateBehavior is not dispatched on
        // falling.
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
            // A fallen visitor with no home is not handed to JobModel.
            if (Home > 0)
            {
                Model<JobModel, BaseModelEvent>.Instance.AddFallDown(Id);
            }
            HpParser.Type = HpBarType.AlwaysHide;
        }
    }

    // 是否是合法工作范围
    public override bool IsValidWorkRect(BuildProxy proxy)
    {
        // Unlike the base check, this also requires a home.
        if (Home > 0 && m_WorkRect.Contains(proxy.IsoPosition))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 购物数量
    /// </summary>
    public int VisitorShoppingCount {
        set {
            // The event fires on every set, even one that keeps the same count.
            m_VisitorVo.ShoppingCount = value;
            DispatchEvent(ActorProType.VisitorShoppingEnough);
        }
        get { return m_VisitorVo.ShoppingCount; }
    }

    // 移动速度
    public override float MoveSpeed
    {
        get
        {
            // The rate is (1 + actor buff + visitor player buff) × SpeedRate, floored at 0.1. With
            // SpeedRate 1, bonuses totalling -1.5 give -0.5, which is clamped to 0.1 times the
            // base.
            float rate = (1.0f
                    + GetBuffFixRatePro(ActorProType.MoveSpeed)
                    + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.VisitorMoveSpeed)
                    ) * SpeedRate;
            rate = Mathf.Clamp(rate, 0.1f, int.MaxValue);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.MoveSpeed)) * rate;
        }
    }

    // 购物速度
    public override float ShoppingSpeed
    {
        get
        {
            // There is no lower clamp here.
            float rate = 1.0f
                + GetBuffFixRatePro(ActorProType.ShoppingSpeed)
                + Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetProFixRate(PlayerBuffType.VisitorShoppingSpeed);
            return (ProVo.MoveSpeed + GetBuffFixPro(ActorProType.ShoppingSpeed)) * rate;
        }
    }

    // Buff是否可用
    protected override bool BuffEnabled()
    {
        return false;
    }

    public VisitorVo VisitorVo
    {
        get { return m_VisitorVo; }
    }
}
