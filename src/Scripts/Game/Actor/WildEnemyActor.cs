/*
 * Sets up a wild enemy actor. It initialises the idea and HP components, names and places its
 * root, sizes it by boss status, and renders it with a pooled MonsterActorSkin. A level rise
 * refreshes battle stats, while any level change dispatches level events. Death is reported to the
 * wild enemy model once, and buffs are turned off for these actors.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// 野外敌营尸群
/// </summary>
public class WildEnemyActor : BaseActor
{ 

    public override void Init(ActorVo vo)
    {
        base.Init(vo);
        RefreshFinalPro();
        // The idea handler is taken from the pool only when missing, so a reused actor keeps its
        // existing one.
        if (m_IdeaHandler == null)
        {
            m_IdeaHandler = Singleton<PoolManager>.Instance.Impl<IdeaHandler>();
        }
        if (m_ChatPop != null)
        {
            m_ChatPop.Offset = new Vector3(-0.1f, 0.42f, -0.06f);
        }
        m_IdeaHandler.Init(this);
        m_HpParser.Init(this, HpBarType.AlwaysHide, m_Root, new Vector3(-0.188f, 0f, -0.011f));

        // The vo is cast to EnemyVo, and its IsBoss flag picks the scale.
        EnemyVo enemyVo = vo as EnemyVo;
        m_Root.name = "WildEnemy:" + vo.Id;
        Scale = enemyVo.IsBoss ? 0.25f : 0.15f;
        m_Root.position = vo.Position;
    }


    protected override IActorSkin GetActorSkin()
    {
        MonsterActorSkin skin = Singleton<PoolManager>.Instance.Impl<MonsterActorSkin>();
        skin.Init(m_Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_Root);
        skin.Layer = 10;
        return skin;
    }



    protected override void UpdateEquipSkin()
    {

    }


    public override int Level
    {
        get
        {
            return m_Vo.Level;
        }
        set
        {
            if (m_Vo.Level == value)
            {
                return;
            }
            // Raising the level from 3 to 5 refreshes the enemy's battle stats with a delta of 2.
            // Lowering it gives a negative delta, which skips that refresh, but both events still
            // fire.
            int delatLevel = value - m_Vo.Level;
            m_Vo.Level = value;
            if (delatLevel > 0)
            {
                ActorProUtils.RefreshEnemyFinalBattlePro(m_Vo as EnemyVo, delatLevel);
            }
            RefreshFinalPro();
            DispatchEvent(ActorProType.Level, null);
            DispatchEvent(ActorProType.UpdateBattleProEvent, null);
        }
    }

    protected override void RefreshFinalPro()
    {
        
    }


    protected override void UpdateDeadState()
    {
        //死亡状态改变
        if (m_Vo.ProVo.Hp <= 0 && !m_Vo.IsDead)
        {
            // The IsDead guard makes this block run once per death, so the model is notified only
            // once.
            m_Vo.IsDead = true;
            if (m_HpParser != null)
            {
                m_HpParser.Type = HpBarType.AlwaysHide;
            }
            Model<WildEnemyModel, WildEnemyModelEvent>.Instance.SetEnemyDead(m_Vo.Id);
        }
    }


    protected override bool BuffEnabled()
    {
        return false;
    }

}
