/*
 * Attack behaviour whose only target type is DefenseBuild, so in-range enemies of other types are
 * ignored.
 */
using UnityEngine;

public class WildEnemyAttackRangeDefenseBuildBehaviourParser : BaseAttackBehaviourParser
{
    public override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }

    private UnitType[] m_TargetTypes = new UnitType[]
    {
        UnitType.DefenseBuild,
    };
}
