/*
 * Drives an enemy on the battle map. Init sets up the idea handler, a hidden HP bar, the size and
 * the idle pose, and UpdateRange builds box-shaped attack and view triggers. DoAttack plays the
 * attack animation, and when its trigger fires AttackTriggerHandler asks BattleManager to apply
 * damage. Death is reported once to the battle's parser. Equip skin, final stats and buffs do
 * nothing here.
 */
using UnityEngine;

public class BattleEnemyActor : BaseActor
{
    // 初始化
    public override void Init(ActorVo vo)
    {
        base.Init(vo);
        if (m_ChatPop != null) m_ChatPop.Offset = new Vector3(-0.1f, 0.42f, -0.06f);
        RefreshFinalPro();
        // The pooled IdeaHandler is kept across re-inits and fetched only when absent, but its
        // Init runs every time.
        if (m_IdeaHandler == null) m_IdeaHandler = Singleton<PoolManager>.Instance.Impl<IdeaHandler>();
        m_IdeaHandler.Init(this);
        m_HpParser.Init(this, HpBarType.AlwaysHide, m_Root, new Vector3(-0.188f, 0.0f, -0.011f));
        EnemyVo enemyOne = (EnemyVo)vo;
        m_Root.name = "BattleEnemy:" + vo.Id;
        // Battle boxes use 0.3 whatever the boss flag says; other enemies use 0.5 for bosses and
        // 0.3 otherwise.
        if (vo.Type == ActorType.BattleBox)
        {
            Scale = 0.3f;
        }
        else
        {
            Scale = enemyOne.IsBoss ? 0.5f : 0.3f;
        }

        Direction = DirectionType.LeftDown;
        m_Root.position = vo.Position;
        PlayAction(ActionType.Idle);
    }

    // 视野范围更新
    public override void UpdateRange()
    {

        // 建立攻击范围
        m_AttackRangeHandler.ClearEventListener();
        // The trigger box is 1.5 times the attack range on X and a fixed 5 by 5 on the other axes.
        // Listeners are cleared first so repeated calls don't stack handlers.
        m_AttackRangeHandler.Init(this, RangeType.Attack, new Vector3(0.0f, 0.2f), new Vector3(ProVo.AtkRange * 1.5f, 5.0f, 5.0f), TagType.MapActor);
        m_AttackRangeHandler.AddEventListener(RangeEventType.Update, AttackRangeUpdateHandler);

        // 建立观察范围
        m_ViewRangeHandler.ClearEventListener();
        m_ViewRangeHandler.Init(this, RangeType.View, new Vector3(0.0f, 0.2f), new Vector3(ProVo.ViewRange * 1.5f, 5.0f, 5.0f), TagType.MapActor);
        m_ViewRangeHandler.AddEventListener(RangeEventType.Update, ViewRangeUpdateHandler);
    }

    // 获取Skin
    protected override IActorSkin GetActorSkin()
    {
        MonsterActorSkin skin = (MonsterActorSkin)Singleton<PoolManager>.Instance.Impl<MonsterActorSkin>();
        skin.Init(m_Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_Root);
        skin.Layer = 10;
        return skin;
    }

    protected override void UpdateEquipSkin()
    {
    }

    /// <summary>
    /// 等级
    /// </summary>
	public override int Level
    {
        set
        {
            // Setting the same level returns without sending events. Only a rise passes its delta
            // to RefreshEnemyFinalBattlePro, for example 3 to 5 gives change 2. A drop still
            // stores the new level and sends both events.
            if (m_Vo.Level.Equals(value)) return;
            int change = value - m_Vo.Level;
            m_Vo.Level = value;

            if (change > 0)
            {
                ActorProUtils.RefreshEnemyFinalBattlePro(m_Vo as EnemyVo, change);
            }
            RefreshFinalPro();
            DispatchEvent(ActorProType.Level);
            DispatchEvent(ActorProType.UpdateBattleProEvent);
        }
        get { return m_Vo.Level; }
    }

    protected override void RefreshFinalPro()
    {
    }

    // 死亡状态
    protected override void UpdateDeadState()
    {
        // The IsDead check means the lock, the log and the parser report happen only the first
        // time HP is found at or below zero.
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            m_Vo.IsDead = true;
            Singleton<LogMgr>.Instance.Log("【" + m_Vo.Name + m_Vo.Id + "】已经死亡。");
            LockActor();
            if (m_HpParser != null)
            {
                m_HpParser.Type = HpBarType.AlwaysHide;
            }
            IBattleParser parser = Singleton<BattleManager>.Instance.GetParser(m_Vo.BattleIndex);
            if (parser != null)
            {
                parser.SetEnemyDead(Id);
            }
        }
    }

    // 攻击
    public override void DoAttack(IActor target)
    {
        if (BattleIndex == target.BattleIndex)
        {
            // The target id rides along as the callback argument, so the hit is resolved against
            // whichever actor holds that id when the animation triggers.
            PlayAction(ActionType.Attack, AttackTriggerHandler, target.Id);
        }
    }

    // 攻击结果处理
    protected override void AttackTriggerHandler(params object[] args)
    {
        if (args != null)
        {
            long targetId = (long)args[0];
            IActor target = Singleton<MapManager>.Instance.GetActor(targetId);
            // Checked again because the target may have been removed, or moved to another battle,
            // while the animation played.
            if (target != null && BattleIndex == target.BattleIndex)
            {
                Singleton<BattleManager>.Instance.DoAttack(m_Vo.Id, targetId, SkillEffectType.Damage);
            }
        }
    }

    // Buff是否可用
    protected override bool BuffEnabled()
    {
        return false;
    }

}
