/*
 * Enemy actor spawned from a cave. Init sizes it by its boss flag, places it at its value object's
 * position and attaches an UnFlush health bar that shows only while damaged. Its view and attack
 * spheres turn each reported unit type into a per-type amount event before the base handler runs.
 * When hp first drops to zero, it marks itself dead, turns off its collider, hides the bar, logs
 * and tells CaveModel which enemy from which entry building died.
 */
using UnityEngine;

public class CaveSpawnEnemyActor : Monster
{
    private EnemyVo m_EnemyVo;

    public override void Init(ActorVo vo)
    {
        // Set before base.Init, so the EnemyVo field already holds the value object while the base
        // initialisation runs.
        m_EnemyVo = vo as EnemyVo;
        base.Init(vo);
        RefreshFinalPro();
        m_HpParser.Init(this, HpBarType.UnFlush, m_Root, new Vector3(-0.188f, 0, -0.011f), MapType.EnemyForceHpColor);
        EnemyVo enemyVo = (EnemyVo)vo;
        m_Root.name = "CaveSpawnEnemy:" + vo.Id;
        // Bosses get scale 0.25 and other enemies get 0.15.
        Scale = enemyVo.IsBoss ? 0.25f : 0.15f;
        m_Root.position = vo.Position;
    }

    protected override IActorSkin GetActorSkin()
    {
        var actorSkin = Singleton<PoolManager>.Instance.Impl<MonsterActorSkin>();
        actorSkin.Init(this.m_Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, this.m_Root);
        actorSkin.Layer = 10;
        return actorSkin;
    }

    protected override void UpdateEquipSkin()
    {
    }

    public override int Level
    {
        get { return m_Vo.Level; }
        set
        {
            // Setting the current level again returns at once, so no refresh or events happen.
            if (m_Vo.Level.Equals(value))
            {
                return;
            }
            int deltaLv = value - m_Vo.Level;
            m_Vo.Level = value;
            // Only a gain rescales battle properties, by the number of levels gained: going from 3
            // to 5 passes 2. Lowering the level still stores it and dispatches both events.
            if (deltaLv > 0)
            {
                ActorProUtils.RefreshEnemyFinalBattlePro(this.m_Vo as EnemyVo, deltaLv);
            }
            RefreshFinalPro();
            this.DispatchEvent(ActorProType.Level);
            this.DispatchEvent(ActorProType.UpdateBattleProEvent);
        }
    }

    protected override void RefreshFinalPro()
    {

    }

    /// <summary>
    /// Both spheres are centred 0.2 above the root and use 0.4 of the configured range, so a
    /// ViewRange of 10 gives radius 4. A listener is added after each sphere is set up.
    /// </summary>
    public override void UpdateRange()
    {
        //视野范围
        m_ViewRangeHandler.InitSphereCollider(this, RangeType.View, new Vector3(0, 0.2f, 0), 
            ProVo.ViewRange * 0.4f , MapType.RangeCareTags, ForceType.Enemy);
        m_ViewRangeHandler.AddEventListener(RangeEventType.Update, ViewRangeUpdateHandler);
        //攻击范围
        m_AttackRangeHandler.InitSphereCollider(this, RangeType.Attack, new Vector3(0, 0.2f, 0), 
            ProVo.AtkRange * 0.4f, MapType.RangeCareTags, ForceType.Enemy);
        m_AttackRangeHandler.AddEventListener(RangeEventType.Update, AttackRangeUpdateHandler);
    }

    public override bool isCareUnitRemove
    {
        get
        {
            return true;
        }
    }

    protected override void AttackRangeUpdateHandler(IEventListener<RangeEventType> target, object args)
    {
        // Types not listed here dispatch nothing, but they still reach the base handler after the
        // switch.
        switch ((UnitType)args)
        {
            case UnitType.DefenseBuild:
                DispatchEvent(ActorProType.AttackRangeDefenseBuildAmount);
                break;
            case UnitType.CommonBuild:
                DispatchEvent(ActorProType.AttackRangeCommonBuildAmount);
                break;
            case UnitType.CenterBuild:
                DispatchEvent(ActorProType.AttackRangeCenterBuildAmount);
                break;
            case UnitType.Risker:
            case UnitType.Visitor:
            case UnitType.VisitorBus:
                DispatchEvent(ActorProType.AttackRangeResidentAmount);
                break;
        }
        base.AttackRangeUpdateHandler(target, args);
    }

    protected override void ViewRangeUpdateHandler(IEventListener<RangeEventType> target, object args)
    {
        // Uses the same mapping as the attack handler but raises the view-range amount events.
        switch ((UnitType)args)
        {
            case UnitType.DefenseBuild:
                DispatchEvent(ActorProType.ViewRangeDefenseBuildAmount);
                break;
            case UnitType.CommonBuild:
                DispatchEvent(ActorProType.ViewRangeCommonBuildAmount);
                break;
            case UnitType.CenterBuild:
                DispatchEvent(ActorProType.ViewRangeCenterBuildAmount);
                break;
            case UnitType.Risker:
            case UnitType.Visitor:
            case UnitType.VisitorBus:
                DispatchEvent(ActorProType.ViewRangeResidentAmount);
                break;
        }
        base.ViewRangeUpdateHandler(target, args);
    }
    
    protected override void UpdateDeadState()
    {
        // The IsDead check makes the death handling run once, so CaveModel is told only once per
        // enemy.
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            m_Vo.IsDead = true;
            m_ColliderHandler.Enabled = false;
            if (m_HpParser != null)
            {
                m_HpParser.Type = HpBarType.AlwaysHide;
            }
            //通知虫洞，敌人死亡                              
            Singleton<LogMgr>.Instance.Log("【" + m_Vo.Name + m_Vo.Id + "】已经死亡。", m_EnemyVo.EntryBuildId);
            Model<CaveModel, CaveModelEventType>.Instance.SetCaveSpawnEnemyDead(m_EnemyVo.Id, m_EnemyVo.EntryBuildId);
        }
    }

    public EnemyVo EnemyVo
    {
        get { return m_EnemyVo; }
    }
}
