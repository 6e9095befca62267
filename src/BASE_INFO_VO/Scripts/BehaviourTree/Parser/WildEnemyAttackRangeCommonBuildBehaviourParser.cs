/*
 * Attack behaviour whose only target type is CommonBuild, so in-range enemies of other types are
 * ignored.
 */
using UnityEngine;

public class WildEnemyAttackRangeCommonBuildBehaviourParser : BaseAttackBehaviourParser
{
    public override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }

    private UnitType[] m_TargetTypes = new UnitType[]
    {
        UnitType.CommonBuild,
    };
}
