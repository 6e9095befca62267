/*
 * Move-to-view-range behaviour whose only target type is DefenseBuild; the path logic comes from
 * the base class.
 */
using UnityEngine;

public class WildEnemyMoveToViewRangeDefenseBuildBehaviourParser : BaseWildEnemyMoveToViewRangeBehaviourParser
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
