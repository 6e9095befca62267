/// <summary>
/// Base for monster actors whose attack trigger takes a target id as its first argument and hits
/// the target only if it exists and is alive. If the skin has a bullet prefab, it fires a bullet
/// from the shoot point, or from the actor's position, carrying the sputter range. Otherwise it
/// applies damage at once.
/// </summary>
public abstract class Monster : BaseActor
{
    protected override void AttackTriggerHandler(params object[] args)
    {
        if (args != null)
        {
            long targetId = (long)args[0];
            IUnit unit = Singleton<MapManager>.Instance.GetUnit(targetId);
            if (unit != null && !unit.IsDead)
            {
                if (m_Skin != null && m_Skin.BulletGo != null)
                {
                    var bullet = Singleton<BattleManager>.Instance.GetBulletMono(m_Skin.BulletGo);
                    bullet.transform.SetParent(Model<MapModel, MapModelEventType>.Instance.EffectTransform);
                    bullet.transform.position = m_Skin.ShootPointGo != null ? m_Skin.ShootPointGo.transform.position : this.Position;
                    var range = bullet.transform.position - Position;
                    bullet.Fire(this, unit, range, false, ProVo.SputterRange, SkillEffectType.Damage);
                    bullet.gameObject.SetActive(true);
                    return;
                }
                Singleton<BattleManager>.Instance.DoAttack(this, unit, SkillEffectType.Damage);
            }
        }
    }
}
