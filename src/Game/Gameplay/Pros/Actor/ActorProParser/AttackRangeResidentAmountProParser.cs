/// <summary>
/// Reports the combined count of Risker, Visitor and VisitorBus units in attack range.
/// </summary>
public class AttackRangeResidentAmountProParser : BaseAttackRangeAmountProParser
{
    private UnitType[] m_TargetTypes = new UnitType[]{ UnitType.Risker,UnitType.Visitor,UnitType.VisitorBus };
    protected override UnitType[] TargetTypes
    {
        get { return m_TargetTypes; }
    }
}
