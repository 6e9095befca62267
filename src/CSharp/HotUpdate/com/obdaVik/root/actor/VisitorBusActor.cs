/*
 * A tourist bus built as a pooled actor with a vehicle skin and a hidden HP bar, with no ranges.
 * EntryToLeave records each visitor leaving and hides it. Once the number recorded reaches the
 * size of the visitor group tied to the bus's hotel, the bus raises VisitorBusLeaveTown.
 */
using UnityEngine;

// 游客巴士角色
public class VisitorBusActor : BaseActor
{
    // 游客巴士Vo
    private VisitorBusVo m_BusVo;

    // 初始化
    public override void Init(ActorVo vo)
    {
        m_BusVo = vo as VisitorBusVo;
        base.Init(vo);
        RefreshFinalPro();
        // The IdeaHandler comes from the pool only when absent, and is initialised again each
        // time.
        if (m_IdeaHandler == null) m_IdeaHandler = Singleton<PoolManager>.Instance.Impl<IdeaHandler>();
        if (m_ChatPop != null) m_ChatPop.Offset = new Vector3(-0.1f, 0.42f, -0.06f);
        m_IdeaHandler.Init(this);
        m_HpParser.Init(this, HpBarType.AlwaysHide, m_Root, new Vector3(-0.188f, 0.0f, -0.011f));
        m_Root.name = "Bus:" + vo.Id;
        Scale = 0.25f;
        m_Root.position = vo.Position;
    }

    // 获取Skin
    protected override IActorSkin GetActorSkin()
    {
        VehicleActorSkin skin = (VehicleActorSkin)Singleton<PoolManager>.Instance.Impl<VehicleActorSkin>();
        skin.Init(m_Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_Root);
        skin.Layer = 10;
        return skin;
    }

    /// <summary>
    /// 离开
    /// </summary>
    /// <param name="id"></param>
    public void EntryToLeave(long id)
    {
        IActor actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            // Each id is recorded once, so a repeated call for the same visitor neither hides it
            // again nor repeats the count check.
            if (!m_BusVo.LeaveActors.Contains(id))
            {
                m_BusVo.LeaveActors.Add(id);
                actor.DisplyObject.transform.SetParent(actor.DisplyObject.transform);
                actor.Visible = false;

                // 是否全部离开
                VisitorGroupVo visitorGroupVo = Model<VisitorModel, VisitorModelEventType>.Instance.GetVisitorGroupVo(m_BusVo.Hotel);
                // Example: with 4 visitors in the group, the fourth distinct leaver raises the
                // event. Because the test is >=, any later distinct leaver raises it again.
                if (m_BusVo.LeaveActors.Count >= visitorGroupVo.Visitors.Count)
                {
                    DispatchEvent(ActorProType.VisitorBusLeaveTown);
                }
            }
        }
    }

    // 视野范围更新
    public override void UpdateRange()
    {
        m_AttackRangeHandler.Enabled = false;
        m_ViewRangeHandler.Enabled = false;
    }

    /// <summary>
    /// 是否进入过
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsEntry(long id)
    {
        // True for an id on either the entry or the leave list, so a visitor that has left still
        // counts as entered.
        if (m_BusVo.EntryActors.Contains(id))
        {
            return true;
        }
        if (m_BusVo.LeaveActors.Contains(id))
        {
            return true;
        }
        return false;
    }

    // 刷新武器
    protected override void UpdateEquipSkin()
    {
    }

    protected override void RefreshFinalPro()
    {
    }

    // 死亡状态
    protected override void UpdateDeadState()
    {
        // Only marks the bus dead once and logs it; no parser or job handling follows.
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            m_Vo.IsDead = true;
            Singleton<LogMgr>.Instance.Log("【" + m_Vo.Name + m_Vo.Id + "】已经死亡。");
        }
    }

    // Buff是否可用
    protected override bool BuffEnabled()
    {
        return false;
    }

    public VisitorBusVo BusVo
    {
        get { return m_BusVo; }
    }
}
