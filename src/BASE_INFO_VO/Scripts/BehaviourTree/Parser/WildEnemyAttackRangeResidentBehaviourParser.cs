/*
 * Attack behaviour aimed at residents. The base class takes the first type with an enemy in range,
 * so Risker beats Visitor, and Visitor beats VisitorBus.
 */
using UnityEngine;

public class WildEnemyAttackRangeResidentBehaviourParser : BaseAttackBehaviourParser
{
    public override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }

    /// <summary>
    /// 目标顺序 | 工作人员 | 访客 | 访客大巴
    /// </summary>
    private UnitType[] m_TargetTypes = new UnitType[] 
    {
        UnitType.Risker,
        UnitType.Visitor,
        UnitType.VisitorBus,
    };
}
